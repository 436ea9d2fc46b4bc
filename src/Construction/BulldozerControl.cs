/*
 * Scrolls the two track materials' texture offsets every frame so the tracks appear to roll. Both
 * tracks shift by the rigidbody's speed in the direction of the vertical input. When the input is
 * mostly sideways, they also shift in opposite directions to show turning in place.
 */
using UnityEngine;

namespace Construction
{
    public class BulldozerControl : MonoBehaviour
    {
        [SerializeField]
        private Material leftTrack;

        [SerializeField]
        private Material rightTrack;

        [SerializeField]
        private float movementSpeed = 0.05f;

        [SerializeField]
        private float rotationSpeed = 0.25f;

        private Material[] trackMaterials;

        private Rigidbody rb;

        private const float TRACK_SPEED_FACTOR = 0.4f;

        private void Start()
        {
            // ApllyTrackOffset reads this body's velocity every frame.
            rb = GetComponent<Rigidbody>();
        }

        private void Update()
        {
            ApllyTrackOffset();
        }

        private void ApllyTrackOffset()
        {
            var vertical = CnControls.CnInputManager.GetAxis("ExcavatorMovingVertical");
            var horizontal = CnControls.CnInputManager.GetAxis("ExcavatorMovingHorizontal");

            // Mathf.Sign returns 1 for zero input, so a coasting body scrolls forward.
            leftTrack.mainTextureOffset -= new Vector2(rb.velocity.magnitude * Mathf.Sign(vertical) * movementSpeed * Time.deltaTime, 0f);
            rightTrack.mainTextureOffset -= new Vector2(rb.velocity.magnitude * Mathf.Sign(vertical) * movementSpeed * Time.deltaTime, 0f);

            // For example, horizontal 1 with vertical 0 turns the tracks at ±0.25 per second.
            if (Mathf.Abs(horizontal) > 0.2f && Mathf.Abs(vertical) < 0.3f)
            {
                leftTrack.mainTextureOffset -= new Vector2(horizontal * rotationSpeed * Time.deltaTime, 0f);
                rightTrack.mainTextureOffset += new Vector2(horizontal * rotationSpeed * Time.deltaTime, 0f);
            }
        }
    }
}
