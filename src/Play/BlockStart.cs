/*
 * Implements a one-time start marker. On first entry it disables input and pauses buttons while it
 * shrinks away over 60 frames. It then records its name as a flag so that later entries destroy it
 * at once.
 */
using UnityEngine;

namespace Play {
    public class BlockStart : MonoBehaviour {
        private Transform _transform;
        private Vector3 adjust;

        private int vanish = 60;
        
        void Awake () {
            _transform = transform;
            adjust = new Vector3(0.24f, -0.24f, 0);
            // Shifts the marker 0.24 right and 0.24 down from where it was placed.
            _transform.position += adjust;
        }

        // Use this for initialization
        void Start () {
            if (Interface.isFlag(name)) {
                // もう入った
                Destroy(gameObject);
            } else {
                // まだ入っていない
                Globals.inputDisable = true;
                HDU.pauseButtons();
            }
        }
        
        // Update is called once per frame
        void Update () {
            // After 60 Updates the flag is set, input and buttons are restored and the object is
            // destroyed. The scaling below still runs in that frame, with vanish at 0.
            if (--vanish == 0) {
                Interface.setFlag(name);
                Globals.inputDisable = false;
                HDU.resumeButtons();
                Destroy(gameObject);
            }
            // The width stays full until vanish drops below 36, and the height until it drops
            // below 12. For example, vanish 6 gives a scale of about 0.17 by 0.5.
            float scaleX = Mathf.Min(vanish * 1f / 36, 1);
            float scaleY = Mathf.Min(vanish * 3f / 36, 1);
            _transform.localScale = new Vector3(scaleX, scaleY, 1);
        }
    }
}
