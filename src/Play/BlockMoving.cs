/*
 * Moves a platform every frame by the offset from its BlockProperty, and when Foot runs it copies
 * the property's translate value into Globals.playerTranslate.
 */
using UnityEngine;

namespace Play
{
    public class BlockMoving : MonoBehaviour
    {
        private Transform _transform;
        private BlockFunction.BlockProperty property;

        void Awake()
        {
            _transform = transform;
        }

        /// <summary>
        /// The property is built in Start and its offset applied at once, so the block has already
        /// moved one step before its first Update.
        /// </summary>
        void Start()
        {
            property = new BlockFunction.BlockProperty(gameObject);
            _transform.Translate(property.getTranslate());
        }

        void Update()
        {
            _transform.Translate(property.getTranslate());
        }

        void Foot()
        {
            Globals.playerTranslate = property.translate;
        }
    }
}
