/*
 * Runs a drilling vehicle: each frame it scrolls the track materials from the rigidbody's
 * velocity, turns the tower from an input axis, and raises or lowers a spinning drill according to
 * a state set by a GUI event. The drill's y offset decides isDrilled. That flag locks the tower's
 * rotation and, through the CarController singleton, blocks the current drive mode, toggling the
 * block only when the two disagree. A flag raised by the tower and drill moves drives the
 * hydraulic sound, and the drill cable is redrawn every frame.
 */
using UnityEngine;
using CnControls;
using UnityStandardAssets.CrossPlatformInput;

namespace Construction {
    public class DrillCarControl : MonoBehaviour
    {

        [Header("VEHICLE COMPONENTS")]
        [SerializeField]
        private Transform drill;
        [SerializeField]
        private Transform tube;
        [SerializeField]
        private Transform hook;
        [SerializeField]
        private Transform towerModel;
        [SerializeField]
        private Transform hookBase;
        [SerializeField]
        private Transform drillBase;

        [SerializeField]
        private string DrillTagEvent;

        [SerializeField]
        private string TubeTagEvent;

        [SerializeField]
        private string HookTagEvent;

        [SerializeField]
        private string CraneTowerRotateAxis;

        [SerializeField]
        private Material leftTrack;

        [SerializeField]
        private Material rightTrack;

        [SerializeField]
        private LineRenderer cableLine;
        [SerializeField]
        private LineRenderer cableDrill;

        #region Material
        public float ROTATE_SPEED = 20f;

        public float DRILL_SPEED = 4f;
        public float DRILL_MAX_POSITION = 10f;
        public float DRILL_MIN_POSITION = 0f;

        /// <summary>
        /// isDrilled turns true when currentDrillOffset.y drops below this; with the declared
        /// default DRILL_MIN_POSITION of 0, the clamp in MoveDrill keeps the offset from reaching
        /// it, so the block depends on the limits set in the inspector.
        /// </summary>
        private const float MIN_DRILL_OFFSET_FOR_BLOCK = -140f;

        public float TUBE_SPEED = 4f;
        public float TUBE_MAX_POSITION = 10f;
        public float TUBE_MIN_POSITION = 0f;

        public float HOOK_SPEED = 1.2f;
        public float HOOK_MAX_POSITION = 5f;
        public float HOOK_MIN_POSITION;

        public Vector3 currentDrillOffset;
        private  Vector3 startDrillLocation;
        /// <summary>
        /// drillMark and tubeMark are compared by world height in MoveDrill to stop the drill
        /// rising too close to the tube.
        /// </summary>
        public Transform drillMark;

        public Transform tubeMark;
        public Vector3 currentTubeOffset;
        private Vector3 startTubeLocation;

        public Vector3 currentHookOffset;
        private Vector3 startHookLocation;

        private ManipulatorState drillManipulatorState = ManipulatorState.Zero;
        private bool playHydraulicSound;
        [Header("AUDIO")]
        [SerializeField]
        private AudioSource hydraulicSound;

        /// <summary>
        /// True while the drill is below the block threshold; it stops tower rotation and drives
        /// the drive-mode block.
        /// </summary>
        private bool isDrilled;
        #endregion

        // Use this for initialization
        void Start()
        {
            startDrillLocation = drill.transform.localPosition;
            startTubeLocation = tube.transform.localPosition;
            startHookLocation = hook.transform.localPosition;

            Singleton<GUIController>.Instance.AddEventListener(DrillTagEvent, DrillChangeState);

            UpdateCable();
        }

        private void DrillChangeState(float value)
        {
            if (value < 0.4f)
            {
                drillManipulatorState = ManipulatorState.Down;
            }
            else if (value > 0.6f)
            {
                drillManipulatorState = ManipulatorState.Up;
            }
            else
            {
                drillManipulatorState = ManipulatorState.Zero;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Signed forward speed: the velocity projected on the vehicle's forward axis, positive
            // when moving forward and negative in reverse.
            float speed = Vector3.Dot(GetComponent<Rigidbody>().velocity, gameObject.transform.forward);
            // Below 0.01 the tracks are left still, so even the steering scroll in
            // ApllyTrackOffset needs some forward or backward motion.
            if (Mathf.Abs(speed) > 0.01f)
            {
                ApllyTrackOffset(speed);
            }

            float towerAxis = CnInputManager.GetAxis(CraneTowerRotateAxis);

            if((towerAxis < -0.01f) && !isDrilled)
            {
                RotateTower(-ROTATE_SPEED * Time.deltaTime);
            }
            else if((towerAxis > 0.01f) && !isDrilled)
            {
                RotateTower(ROTATE_SPEED * Time.deltaTime);
            }

            switch (drillManipulatorState)
            {
                case ManipulatorState.Up:
                    MoveDrill(DRILL_SPEED * Time.deltaTime);
                    break;
                case ManipulatorState.Down:
                    MoveDrill(-DRILL_SPEED * Time.deltaTime);
                    break;
            }

            // An offset of exactly -140 matches neither branch and keeps the previous isDrilled.
            if (currentDrillOffset.y < MIN_DRILL_OFFSET_FOR_BLOCK)
            {
                isDrilled = true;
            }
            else if (currentDrillOffset.y > MIN_DRILL_OFFSET_FOR_BLOCK)
            {
                isDrilled = false;
            }

            // Checking BlockedDriveMode first makes BlockCurrentDriveMode run only when the
            // desired and current block differ, not every frame.
            if(isDrilled && !Singleton<CarController>.Instance.BlockedDriveMode)
            {
                Singleton<CarController>.Instance.BlockCurrentDriveMode(true);
            }
            else if(!isDrilled && Singleton<CarController>.Instance.BlockedDriveMode)
            {
                Singleton<CarController>.Instance.BlockCurrentDriveMode(false);
            }

            // Runs after every move, so the flag reflects this frame's tower and drill activity
            // before it is cleared.
            HydraulicSound(playHydraulicSound);
            UpdateCable();
        }

        private void ApllyTrackOffset(float speed)
        {
            float verticalAxis = CrossPlatformInputManager.GetAxis("DrillCarMovingVertical");
            float horizontalAxis = CrossPlatformInputManager.GetAxis("DrillCarMovingHorizontal");

            // Forward motion above 0.03 takes the first branch and backward motion the second;
            // when nearly stopped the input picks the branch.
            if (verticalAxis > 0 || speed > 0.03f)
            {
                // velocity.magnitude has no sign, so the direction comes from the branch: this one
                // lowers the offset and the next one raises it. Example: a speed of 2 at deltaTime
                // 0.02 shifts both tracks by 0.04.
                leftTrack.mainTextureOffset += new Vector2(0, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
                rightTrack.mainTextureOffset += new Vector2(0, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
            }
            else if (verticalAxis < 0 || speed < -0.03f)
            {
                leftTrack.mainTextureOffset -= new Vector2(0, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
                rightTrack.mainTextureOffset -= new Vector2(0, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
            }

            // Steering scrolls the tracks in opposite directions at 3 units per second per unit of
            // axis, on top of the straight motion.
            leftTrack.mainTextureOffset -= new Vector2(0, horizontalAxis * 3 * Time.deltaTime);
            rightTrack.mainTextureOffset += new Vector2(0, horizontalAxis * 3 * Time.deltaTime);
        }

        public void RotateTower(float incrementDegree)
        {
            towerModel.Rotate(0, incrementDegree, 0);
            playHydraulicSound = true;
        }

        public void MoveDrill(float incrementPos)
        {
            // Raising is allowed only while the two marks are more than 1.3 apart in world y;
            // lowering always proceeds.
            if ((incrementPos > 0 && Mathf.Abs(tubeMark.position.y - drillMark.position.y) > 1.3f) ||
                incrementPos < 0)
            {
                // The drill spins 3 degrees per call in the direction of travel, even when the
                // clamp below has already reached a limit.
                if (incrementPos > 0)
                {
                    drill.Rotate(0, 3, 0);
                }
                else
                {
                    drill.Rotate(0, -3, 0);
                }

                // Example with the defaults: an offset of 9.9 plus a step of 0.08 gives 9.98; one
                // more step would give 10.06, clamped to 10.
                currentDrillOffset.y = Mathf.Clamp(currentDrillOffset.y + incrementPos,
                                                    DRILL_MIN_POSITION,
                                                    DRILL_MAX_POSITION);

                drill.localPosition = startDrillLocation + currentDrillOffset;

                playHydraulicSound = true;
            }
        }

        private void HydraulicSound(bool enable)
        {
            if (enable)
            {
                if (!hydraulicSound.isPlaying)
                {
                    hydraulicSound.Play();
                }
            }
            else
            {
                hydraulicSound.Stop();
            }

            playHydraulicSound = false;
        }

        private void UpdateCable()
        {
            if (cableDrill != null)
            {
                cableDrill.positionCount = 2;
                // Draws from drillBase to drill in world positions; skipped when no cableDrill is
                // assigned.
                cableDrill.SetPositions(new Vector3[] { drillBase.position, drill.position });
            }
        }
    }
}
