/*
 * Drives a vehicle-mounted crane: a horizontal input axis turns the base, and three GUI events
 * each set a Down, Zero or Up state that Update turns into per-frame motion. The states drive the
 * first part's rotation, the telescoping second to fourth parts and the hook. Each sliding part
 * and the hook keep a running offset from the local pose cached in Start, clamp it, and have their
 * position rebuilt as start pose plus offset. After the frame's moves, the cable line is redrawn
 * from hookBase to hook.
 */
using UnityEngine;
using CnControls;

namespace Construction
{
    public class CraneAutoController : MonoBehaviour
    {
        [SerializeField]
        private Transform basePart;

        [SerializeField]
        private Transform partFirst;

        [SerializeField]
        private Transform partSecond;

        [SerializeField]
        private Transform partThird;

        [SerializeField]
        private Transform partFourth;

        [SerializeField]
        private Transform hook;

        [SerializeField]
        private Transform hookBase;

        [SerializeField]
        private Transform regulator;

        /// <summary>
        /// Reparented under the CarController instance in Start, so it no longer goes away with
        /// this object and OnDestroy destroys it explicitly.
        /// </summary>
        [SerializeField]
        private GameObject physicHook;

        [SerializeField]
        private string partFisrtEvent;

        [SerializeField]
        private string partSecondEvent;

        [SerializeField]
        private string partThirdEvent;

        /// <summary>
        /// Serialized with no initializer, so it is 0 unless set in the inspector; it bounds
        /// currentPartFirstAngle, the rotation accumulated since Start, not the transform's
        /// absolute angle.
        /// </summary>
        [SerializeField]
        private float PART_FIRST_MIN_ANGLE;

        /// <summary>
        /// Shared lower bound for the x offsets of the second, third and fourth parts.
        /// </summary>
        [SerializeField]
        private float PART_MIN_POSITION;

        [SerializeField]
        private float HOOK_MAX_POSITION;

        [SerializeField]
        private float MOVE_SPEED = 3;

        [SerializeField]
        private float TOWER_MOVE_SPEED = 20;

        [SerializeField]
        private float PART_FIRST_ROTATE_SPEED = 20;

        [SerializeField]
        private float PART_FIRST_MAX_ANGLE = 70;

        /// <summary>
        /// Upper bound for the second part only; with the defaults it stops 1 unit before the third
        /// and fourth parts, which keep extending to PART_MAX_POSITION while the same input is
        /// held.
        /// </summary>
        [SerializeField]
        private float PART2_MAX_POSITION = 5.5f;

        [SerializeField]
        private float PART_MAX_POSITION = 6.5f;

        [SerializeField]
        private float HOOK_MIN_POSITION = -10;

        /// <summary>
        /// Offsets accumulated from the cached start poses; only x is used for the parts and only y
        /// for the hook.
        /// </summary>
        private float currentPartFirstAngle;
        private Vector3 currentPartSecondOffset;
        private Vector3 currentPartThirdOffset;
        private Vector3 currentPartFourthOffset;
        private Vector3 currentHookOffset;

        private Vector3 startPartFirstLocation;
        private Vector3 startPartSecondLocation;
        private Vector3 startPartThirdLocation;
        private Vector3 startPartFourthLocation;
        private Vector3 startHookLocation;

        private LineRenderer cableLine;

        /// <summary>
        /// Written by the GUI event handlers and read each frame by Update, so a state persists
        /// until the next event changes it.
        /// </summary>
        private ManipulatorState firstManipulatorState = ManipulatorState.Zero;
        private ManipulatorState secondManipulatorState = ManipulatorState.Zero;
        private ManipulatorState thirdManipulatorState = ManipulatorState.Zero;

        // Use this for initialization
        void Start()
        {
            // Each handler takes a float and maps it to a state through a dead band between 0.4
            // and 0.6.
            Singleton<GUIController>.Instance.AddEventListener(partFisrtEvent, FirstChangeState);
            Singleton<GUIController>.Instance.AddEventListener(partSecondEvent, SecondChangeState);
            Singleton<GUIController>.Instance.AddEventListener(partThirdEvent, ThirdChangeState);

            startPartFirstLocation = partFirst.localPosition;
            startPartSecondLocation = partSecond.localPosition;
            startPartThirdLocation = partThird.localPosition;
            startPartFourthLocation = partFourth.localPosition;
            startHookLocation = hook.localPosition;

            // May be null when no LineRenderer sits on this GameObject; UpdateCable checks for
            // that.
            cableLine = GetComponent<LineRenderer>();

            currentPartFirstAngle = 0;

            if (physicHook != null)
            {
                // The true flag keeps the hook's world position and rotation while it changes
                // parent.
                physicHook.transform.SetParent(Singleton<CarController>.Instance.transform, true);
            }
        }

        void OnDestroy()
        {
            if (physicHook != null)
            {
                DestroyObject(physicHook);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Only the sign of the axis matters: any nonzero value turns the base at the full
            // TOWER_MOVE_SPEED degrees per second.
            float towerAxis = CnInputManager.GetAxis("CraneAutoHorizontal");

            if (towerAxis > 0)
            {
                basePart.Rotate(Vector3.up, TOWER_MOVE_SPEED * Time.deltaTime);
            }
            else if (towerAxis < 0)
            {
                basePart.Rotate(Vector3.down, TOWER_MOVE_SPEED * Time.deltaTime);
            }

            switch (firstManipulatorState)
            {
                case ManipulatorState.Up:
                    PartFirstRotate(1);
                    break;
                case ManipulatorState.Down:
                    PartFirstRotate(-1);
                    break;
            }

            switch (secondManipulatorState)
            {
                case ManipulatorState.Up:
                    // All three parts receive the same step but are clamped separately, so once
                    // one reaches its limit the others can still move.
                    PartSecondMove(MOVE_SPEED * Time.deltaTime);
                    PartThirdMove(MOVE_SPEED * Time.deltaTime);
                    PartFourthMove(MOVE_SPEED * Time.deltaTime);
                    break;
                case ManipulatorState.Down:
                    PartSecondMove(-MOVE_SPEED * Time.deltaTime);
                    PartThirdMove(-MOVE_SPEED * Time.deltaTime);
                    PartFourthMove(-MOVE_SPEED * Time.deltaTime);
                    break;
            }

            switch (thirdManipulatorState)
            {
                case ManipulatorState.Up:
                    HookMove(MOVE_SPEED * Time.deltaTime);
                    break;
                case ManipulatorState.Down:
                    HookMove(-MOVE_SPEED * Time.deltaTime);
                    break;
            }

            UpdateCable();
        }

        /// <summary>
        /// Example: 0.3 gives Down, 0.5 gives Zero and 0.7 gives Up; the values exactly 0.4 and 0.6
        /// also fall in Zero.
        /// </summary>
        private void FirstChangeState(float value)
        {
            if (value < 0.4f)
            {
                firstManipulatorState = ManipulatorState.Down;
            }
            else if (value > 0.6f)
            {
                firstManipulatorState = ManipulatorState.Up;
            }
            else
            {
                firstManipulatorState = ManipulatorState.Zero;
            }
        }

        private void SecondChangeState(float value)
        {
            if (value < 0.4f)
            {
                secondManipulatorState = ManipulatorState.Down;
            }
            else if (value > 0.6f)
            {
                secondManipulatorState = ManipulatorState.Up;
            }
            else
            {
                secondManipulatorState = ManipulatorState.Zero;
            }
        }

        private void ThirdChangeState(float value)
        {
            if (value < 0.4f)
            {
                thirdManipulatorState = ManipulatorState.Down;
            }
            else if (value > 0.6f)
            {
                thirdManipulatorState = ManipulatorState.Up;
            }
            else
            {
                thirdManipulatorState = ManipulatorState.Zero;
            }
        }

        /// <summary>
        /// The parameter is the direction sign, +1 or -1, passed by Update; inside this method it
        /// hides the regulator field.
        /// </summary>
        private void PartFirstRotate(float regulator)
        {
            float offsetAngle = PART_FIRST_ROTATE_SPEED * Time.deltaTime * regulator;

            float nextAngle = currentPartFirstAngle + offsetAngle;
            // A step that would cross either limit is dropped whole instead of clamped, so the arm
            // can stop short by up to one step: at speed 20 and deltaTime 0.02 the step is 0.4, so
            // from 69.8 the next value 70.2 exceeds 70 and the angle stays at 69.8.
            if (nextAngle > PART_FIRST_MAX_ANGLE || nextAngle < PART_FIRST_MIN_ANGLE)
            {
                offsetAngle = 0;
            }

            currentPartFirstAngle += offsetAngle;

            partFirst.Rotate(Vector3.forward, offsetAngle);
        }

        private void PartSecondMove(float incrementPos)
        {
            // Example with PART_MIN_POSITION left at 0 and the default maximum: an offset of 5.4
            // plus a step of 0.3 gives 5.7, clamped to 5.5.
            currentPartSecondOffset.x = Mathf.Clamp(currentPartSecondOffset.x + incrementPos,
                                                    PART_MIN_POSITION,
                                                    PART2_MAX_POSITION);

            partSecond.localPosition = startPartSecondLocation + currentPartSecondOffset;
        }

        private void PartThirdMove(float incrementPos)
        {
            currentPartThirdOffset.x = Mathf.Clamp(currentPartThirdOffset.x + incrementPos,
                                                   PART_MIN_POSITION,
                                                   PART_MAX_POSITION);

            partThird.localPosition = startPartThirdLocation + currentPartThirdOffset;
        }

        private void PartFourthMove(float incrementPos)
        {
            currentPartFourthOffset.x = Mathf.Clamp(currentPartFourthOffset.x + incrementPos,
                                                    PART_MIN_POSITION,
                                                    PART_MAX_POSITION);

            partFourth.localPosition = startPartFourthLocation + currentPartFourthOffset;
        }

        private void HookMove(float incrementPos)
        {
            // Lowering is refused while the hook's world y is within 0.3 of the regulator's, on
            // either side; raising skips this check and is bounded only by the clamp below.
            if ((incrementPos < 0 && Mathf.Abs(hook.position.y - regulator.position.y) > 0.3f) ||
                 incrementPos > 0)
            {
                currentHookOffset.y = Mathf.Clamp(currentHookOffset.y + incrementPos,
                                              HOOK_MIN_POSITION,
                                              HOOK_MAX_POSITION);

                hook.localPosition = startHookLocation + currentHookOffset;
            }
        }

        private void UpdateCable()
        {
            if (cableLine != null)
            {
                // Both ends are read as world positions each frame, so the line follows hookBase
                // and hook whichever parent moves them.
                cableLine.positionCount = 2;
                cableLine.SetPositions(new Vector3[] { hookBase.position, hook.position });
            }
        }
    }
}
