/*
 * Operates a tower crane: an input axis turns the tower model, and two GUI events set Down, Zero
 * or Up states that slide the hook base along its local z and raise or lower the hook along local
 * y. Both moves keep a clamped offset from the local position cached in Start and rebuild the
 * position from it. Update runs the rotation, then the two moves, then the hydraulic sound, then a
 * cable redraw from hookBase to hook in frames where an input is active.
 */
using UnityEngine;
using CnControls;
using UnityStandardAssets.CrossPlatformInput;

namespace Construction {
    public class CraneTowerControl : MonoBehaviour
    {

        [SerializeField]
        private Transform towerModel;

        [SerializeField]
        private Transform hookBase;

        [SerializeField]
        private Transform hook;

        [SerializeField]
        private string CraneTowerRotateAxis;

        [SerializeField]
        private string HookBaseEventTag;

        [SerializeField]
        private string HookEventTag;

        /// <summary>
        /// Start replaces any inspector value with the LineRenderer on this GameObject, which is
        /// null if there is none.
        /// </summary>
        [SerializeField]
        private LineRenderer cableLine;

        public float ROTATE_SPEED = 20f;

        public float HOOK_BASE_SPEED = 20f;
        /// <summary>
        /// Limits on currentBaseHookOffset.z, in local units relative to the start position.
        /// </summary>
        public float HOOK_BASE_MIN_OFFSET = -130f;
        public float HOOK_BASE_MAX_OFFSET = 235f;

        public float HOOK_SPEED = 20f;
        public float HOOK_MIN_OFFSET = -200f;
        public float HOOK_MAX_OFFSET = 5f;

        [Header("AUDIO")]
        [SerializeField]
        private AudioSource hydraulicSound;

        /// <summary>
        /// Per-frame request flag: within this class RotateTower raises it, and HydraulicSound
        /// consumes and clears it in the same Update.
        /// </summary>
        private bool playHydraulicSound;
        private bool currentHydraulicStatus;

        private Vector3 startHookBaseLocation;
        public Vector3 currentBaseHookOffset;

        private Vector3 startHookLocation;
        public Vector3 currentHookOffset;

        private ManipulatorState baseHookManipulatorState = ManipulatorState.Zero;
        private ManipulatorState hookManipulatorState = ManipulatorState.Zero;

        // Use this for initialization
        void Start()
        {
            startHookBaseLocation = hookBase.transform.localPosition;
            startHookLocation = hook.transform.localPosition;

            cableLine = GetComponent<LineRenderer>();

            Singleton<GUIController>.Instance.AddEventListener(HookBaseEventTag, HookBaseChangeState);
            Singleton<GUIController>.Instance.AddEventListener(HookEventTag, HookChangeState);

            // Draws the cable once at startup so it is visible before any input arrives.
            UpdateCable();
        }

        /// <summary>
        /// Same dead band as the hook handler: below 0.4 is Down, above 0.6 is Up, and anything
        /// from 0.4 to 0.6 is Zero.
        /// </summary>
        private void HookBaseChangeState(float value)
        {
            if (value < 0.4f)
            {
                baseHookManipulatorState = ManipulatorState.Down;
            }
            else if (value > 0.6f)
            {
                baseHookManipulatorState = ManipulatorState.Up;
            }
            else
            {
                baseHookManipulatorState = ManipulatorState.Zero;
            }
        }

        private void HookChangeState(float value)
        {
            if (value < 0.4f)
            {
                hookManipulatorState = ManipulatorState.Down;
            }
            else if (value > 0.6f)
            {
                hookManipulatorState = ManipulatorState.Up;
            }
            else
            {
                hookManipulatorState = ManipulatorState.Zero;
            }
        }

        // Update is called once per frame
        void Update()
        {
            float towerAxis = CnInputManager.GetAxis(CraneTowerRotateAxis);

            // The 0.01 dead zone keeps small stick noise from turning the tower; past it the speed
            // is fixed and does not scale with the axis.
            if (towerAxis < -0.01f)
            {
                RotateTower(-ROTATE_SPEED * Time.deltaTime);
            }
            else if (towerAxis > 0.01f)
            {
                RotateTower(ROTATE_SPEED * Time.deltaTime);
            }

            switch (baseHookManipulatorState)
            {
                case ManipulatorState.Up:
                    MoveHookBase(HOOK_BASE_SPEED * Time.deltaTime);
                    break;
                case ManipulatorState.Down:
                    MoveHookBase(-HOOK_BASE_SPEED * Time.deltaTime);
                    break;
            }

            switch (hookManipulatorState)
            {
                case ManipulatorState.Up:
                    MoveHook(HOOK_SPEED * Time.deltaTime);
                    break;
                case ManipulatorState.Down:
                    MoveHook(-HOOK_SPEED * Time.deltaTime);
                    break;
            }

            // Comes after the moves so that a rotation in this frame has already raised the flag.
            HydraulicSound(playHydraulicSound);

            // The redraw is skipped when nothing is commanded; a held state at its clamp limit
            // still triggers it, since only the states are tested.
            if (Mathf.Abs(towerAxis) > 0.01f || baseHookManipulatorState != ManipulatorState.Zero ||
                hookManipulatorState != ManipulatorState.Zero)
            {
                UpdateCable();
            }
        }

        public void RotateTower(float incrementDegree)
        {
            towerModel.Rotate(0, incrementDegree, 0);
            playHydraulicSound = true;
        }

        public void MoveHookBase(float incrementPos)
        {
            // Min of Max acts as a clamp: with the defaults, an offset of 234 plus a step of 2
            // gives 236, then 235.
            currentBaseHookOffset.z = Mathf.Min(Mathf.Max(currentBaseHookOffset.z + incrementPos, HOOK_BASE_MIN_OFFSET), HOOK_BASE_MAX_OFFSET);

            hookBase.localPosition = startHookBaseLocation + currentBaseHookOffset;
        }

        public void MoveHook(float incrementPos)
        {
            // Same clamp on y between HOOK_MIN_OFFSET and HOOK_MAX_OFFSET, -200 and 5 by default.
            currentHookOffset.y = Mathf.Min(Mathf.Max(currentHookOffset.y + incrementPos, HOOK_MIN_OFFSET), HOOK_MAX_OFFSET);

            hook.localPosition = startHookLocation + currentHookOffset;
        }

        /// <summary>
        /// Held input keeps the clip going without restarting it, and a still frame stops it.
        /// </summary>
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

            // Clearing here means the flag has to be raised again every frame, or the next call
            // stops the clip.
            playHydraulicSound = false;
        }

        private void UpdateCable()
        {
            if (cableLine != null)
            {
                cableLine.positionCount = 2;
                cableLine.SetPositions(new Vector3[] { hookBase.position, hook.position });
            }
        }
    }
}
