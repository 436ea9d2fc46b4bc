/*
 * Scrolls the shared track material's texture every frame so the tracks look like they roll,
 * driven by the rigidbody's speed and the input axes.
 */
using UnityEngine;

namespace Construction
{
    public class TankCaterpillar : MonoBehaviour
    {
        private const float TRACK_SPEED_FACTOR = .4f;

        [SerializeField]
        Material trackMaterial;

        [SerializeField]
        float speed;

        Rigidbody rb;

        // Use this for initialization
        void Start()
        {
            rb = GetComponent<Rigidbody>();
        }

        // Update is called once per frame
        void Update()
        {
            ApllyTrackOffset();
        }

        private void ApllyTrackOffset()
        {
            float verticalMoving = CnControls.CnInputManager.GetAxis(ExcavatorInputManager.movingVerticalName);
            float horizontalMoving = CnControls.CnInputManager.GetAxis(ExcavatorInputManager.movingHorizontalName);

            // Magnitude carries no direction, so the vertical input's sign picks it; Mathf.Sign
            // returns 1 for zero input.
            trackMaterial.mainTextureOffset +=  new Vector2(0f, rb.velocity.magnitude*Mathf.Sign(verticalMoving)*this.speed*Time.deltaTime);

            // Adds input-based scroll when steering with little throttle, as when turning in
            // place.
            if (Mathf.Abs(horizontalMoving)>.2f && Mathf.Abs(verticalMoving) < .3f)
            {
                trackMaterial.mainTextureOffset += new Vector2(0f, horizontalMoving * this.speed * Time.deltaTime);
            }
        }
    }
}
