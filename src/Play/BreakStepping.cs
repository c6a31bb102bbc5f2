/*
 * Breaks a block a set number of frames after it is stood on. Foot starts the countdown and Update
 * decrements it once per frame. At zero it spawns the numbered stepping effect, plays sound 9 and
 * asks SceneController to remove the chip by name.
 */
using UnityEngine;

namespace Play
{
    public class BreakStepping : MonoBehaviour
    {
        public int number;
        private Transform _transform;
        private int counter;
        private bool onFoot;
        /// <summary>
        /// Delays in seconds, turned into frame counts by multiplying by 60.
        /// </summary>
        private static float[] time = new float[4] {0.2f, 0.5f, 1.0f, 2.0f};

        void Awake()
        {
            _transform = transform;
        }

        void Start()
        {
            int property = BlockFunction.getPropertyByName(gameObject.name);

            // The name-derived property picks the delay modulo 4; e.g. property 5 gives time[1] =
            // 0.5, which is 30 Update calls.
            this.counter = (int)(time[property % 4] * 60.0f);
        }

        void Update()
        {
            if(onFoot)
            {
                // The test is for exactly zero, so the break fires only once and later frames
                // count below zero.
                if(--counter == 0)
                {
                    GameObject Effect = Resources.Load("Effect/EffectStepping_" + number) as GameObject;

                    Instantiate(Effect, _transform.position, _transform.rotation);
                    SoundManager.Instance.PlaySE(9);
                    GameObject.Find("SceneController").SendMessage("removeChipByName", 
                                                                    name);
                }
            }
        }

        void Foot()
        {
            // Nothing clears this flag, so stepping off does not stop the countdown.
            onFoot = true;
        }
    }
}
