/*
 * When the Player enters the trigger, stores this warp's position, number and shortcut flag in
 * Globals, disables the player's collider and raises playerIsWarp. The shortcut flag comes from
 * SceneController at start.
 */
using UnityEngine;

namespace Play
{
    public class BlockWarp : MonoBehaviour
    {
        public int warpNumber;
        private Transform _transform;
        private bool shortCut;

        void Awake()
        {
            _transform = transform;
        }

        void Start()
        {
            // The object's name must parse as an integer or int.Parse throws; e.g. 131077
            // (0x20005) splits on the next line into a low half of 5 and a high half of 2.
            int r = int.Parse(name);

            r = SceneController.getProparties(r & 0xffff, r >> 16 & 0xffff);
            shortCut = (r != 0);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // The playerIsWarp check keeps a second entry from overwriting a warp already in
            // progress.
            if (other.name == "Player" && !Globals.playerIsWarp)
            {
                Globals.warpPosition = _transform.position;
                Globals.warpShortCut = shortCut;
                Globals.playerCollider.enabled = false;
                Globals.warpPointNo = warpNumber;
                Globals.playerIsWarp = true;
            }
        }
    }
}
