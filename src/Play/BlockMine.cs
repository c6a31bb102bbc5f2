/*
 * Moves a mine block each frame by the offset its BlockProperty gives, and sets the global dead
 * flag while the object named Player overlaps its trigger.
 */
using UnityEngine;

namespace Play
{
    public class BlockMine : MonoBehaviour
    {
        private Transform _transform;
        private BlockFunction.BlockProperty property;

        void Awake()
        {
            _transform = transform;
        }

        void Start()
        {
            property = new BlockFunction.BlockProperty(gameObject);
            _transform.Translate(property.getTranslate());
        }

        void Update()
        {
            _transform.Translate(property.getTranslate());
        }

        /// <summary>
        /// Only a collider whose object is named exactly Player counts.
        /// </summary>
        void OnTriggerStay2D(Collider2D other)
        {
            if (other.name == "Player")
            {
                Globals.playerIsDead = true;
            }
        }
    }
}
