/*
 * Draws a sprite stretched between this object and the body its SpringJoint2D connects to. Setup
 * caches the parts and sets the sprite width to the joint's rest distance. Then every frame the
 * sprite is moved to the midpoint of the two ends, scaled by how far the spring is stretched, and
 * turned to face the connected end.
 */
namespace SausageFlip
{
    using UnityEngine;

    public class SpringRenderer : MonoBehaviour
    {
        private SpriteRenderer spriteRenderer;
        private SpringJoint2D springJoint;
        private Transform connectedTransform;
        public bool update;

        public void Awake()
        {
            Setup();
        }

        public void Update()
        {
            UpdateSprite();
        }

        /// <summary>
        /// Runs from Awake and from the editor button, so it has to tolerate a missing joint or
        /// connected body.
        /// </summary>
        public void Setup()
        {
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            springJoint = GetComponent<SpringJoint2D>();

            // Without a connected body there is no second end, so connectedTransform stays null
            // and UpdateSprite does nothing.
            if (springJoint == null || springJoint.connectedBody == null)
                return;

            connectedTransform = springJoint.connectedBody.transform;

            var size = spriteRenderer.size;
            // The sprite's base width equals the rest distance, so a localScale.x of 1 means the
            // spring is at rest.
            size.x = springJoint.distance;
            spriteRenderer.size = size;
        }

        public void UpdateSprite()
        {
            if (connectedTransform == null || spriteRenderer == null)
                return;

            spriteRenderer.transform.position = (transform.position + connectedTransform.position) / 2f;
            // Scale is the current distance over the rest distance; for example, a rest distance
            // of 2 with the ends 3 apart gives x scale 1.5.
            spriteRenderer.transform.localScale = new Vector3(Vector2.Distance(transform.position, connectedTransform.position) / springJoint.distance, 1, 1);

            var dif = spriteRenderer.transform.position - transform.position;

            // Angle of the vector from this end to the midpoint, which points toward the connected
            // end.
            spriteRenderer.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg);
        }

        [NaughtyAttributes.Button("UpdateSprite")]
        public void UpdateSpriteInEditor()
        {
            Setup();
            UpdateSprite();
        }

        /// <summary>
        /// Refreshes the sprite whenever inspector values change, and clears update once a
        /// connected body has been found.
        /// </summary>
        public void OnValidate()
        {
            UpdateSpriteInEditor();

            if (connectedTransform == null) return;

            update = false;
        }
    }
}
