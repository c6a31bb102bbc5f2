/*
 * Breaks a block after HeadButt runs. HeadButt sets the global jump count to 3 and marks the
 * block, and the next Update spawns the numbered head-butt effect at the block, plays sound 6 and
 * asks SceneController to remove the chip by this object's name.
 */
using UnityEngine;

namespace Play
{
    public class BreakHeadButt : MonoBehaviour
    {
        public int number;
        private bool isBreak;
        private Transform _transform;

        void Awake()
        {
            _transform = transform;
        }

        void Update()
        {
            if(isBreak)
            {
                // The effect prefab is picked by number; e.g. number 2 loads
                // Effect/EffectHeadButt_2.
                GameObject Effect = Resources.Load("Effect/EffectHeadButt_" + number) as GameObject;

                Instantiate(Effect, _transform.position, _transform.rotation);
                SoundManager.Instance.PlaySE(6);
                GameObject.Find("SceneController").SendMessage("removeChipByName", name);
            }
        }

        void HeadButt()
        {
            Globals.playerJumpTimes = 3;
            isBreak = true;
        }
    }
}
