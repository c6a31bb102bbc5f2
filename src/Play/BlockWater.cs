/*
 * Each Body call marks the player as swimming through the global flag.
 */
using UnityEngine;

namespace Play {
    public class BlockWater : MonoBehaviour {
        // 身体
        void Body () {
            Globals.playerIsSwim = true;
        }
    }
}
