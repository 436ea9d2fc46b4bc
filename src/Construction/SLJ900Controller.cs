/*
 * Two cooperating classes drive a bridge-girder machine. ColonLock triggers set one of two contact
 * slots when a collider tagged "Colon" enters, and SLJ900Controller reads those slots every frame.
 * GUI events set up, down or stop states for the chassis move, the tilt of the two binders and a
 * span elevator, and Update applies them within position limits. Contact on the first slot makes
 * the body kinematic and detaches the first binder so the chassis can slide along it. Contact on
 * both slots stops chassis travel and enables the span elevator.
 */
using UnityEngine;
using CnControls;
using UnityEngine.Events;

namespace Construction
{
    public class ColonLock: MonoBehaviour{

        public SLJ900Controller slj900Controller;
        /// <summary>
        /// The slot in slj900Controller.isTouching that this trigger sets; it must be 0 or 1,
        /// because Start creates the array with length 2.
        /// </summary>
        public int index;

        /// <summary>
        /// Only ever sets the flag; SLJ900Controller.Update clears it when the binder's tilt leaves
        /// ±0.1.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            if(other.transform.CompareTag("Colon")){
                slj900Controller.isTouching[index] = true;
            }
        
        }
            


    }

    public class SLJ900Controller : MonoBehaviour
    {

        [SerializeField]
        private Transform binderFirst;
        [SerializeField]
        private Transform binderSecond;
        [SerializeField]
        private Transform spanElevator;
        [SerializeField]
        private string MoveChasisEvent;
        [SerializeField]
        private string BinderFirstEvent;
        [SerializeField]
        private string BinderSecondEvent;
        [SerializeField]
        private string SpanElevatorEvent;
        public float rotationSpeed = 20;
        public float translationSpeed = 20;


       private Rigidbody rb;
       /// <summary>
       /// Index 0 belongs to the first binder and index 1 to the second; the array is allocated in
       /// Start, so the triggers rely on Start having run.
       /// </summary>
       [HideInInspector]
       public bool[] isTouching;
       /// <summary>
       /// Chassis travel is allowed only while the first binder touches and the second does not.
       /// </summary>
       private bool isTranslateAvailable;
       /// <summary>
       /// Span elevator travel is allowed only while both binders touch.
       /// </summary>
       private bool isBridgeTranslateAvailable;

       private ManipulatorState binderFirstManipulatorState = ManipulatorState.Zero;
       private ManipulatorState binderChasisManipulatorState = ManipulatorState.Zero;
       private ManipulatorState binderSecondManipulatorState = ManipulatorState.Zero;
       private ManipulatorState spanElevatorState = ManipulatorState.Zero;


       void Start()
       {

            Singleton<GUIController>.Instance.AddEventListener(MoveChasisEvent, BinderChasisChangeState);
            Singleton<GUIController>.Instance.AddEventListener(BinderFirstEvent, BinderFirstChangeState);
            Singleton<GUIController>.Instance.AddEventListener(BinderSecondEvent, BinderSecondChangeState);
            Singleton<GUIController>.Instance.AddEventListener(SpanElevatorEvent, SpanElevatorChangeState);
           rb = GetComponent<Rigidbody>();
           isTouching = new bool[2];
           var carControl = GetComponent<RCCCarControllerV2>();
           carControl.excavatorRotateDisable = true;
       }

        /// <summary>
        /// All four handlers use the same split: below 0.4 is Down, above 0.6 is Up, and anything
        /// in between stops.
        /// </summary>
        void BinderChasisChangeState(float value)
        {
            if (value < 0.4f)
            {
                binderChasisManipulatorState = ManipulatorState.Down;
            }
            else if (value > 0.6f)
            {
                binderChasisManipulatorState = ManipulatorState.Up;
            }
            else
            {
                binderChasisManipulatorState = ManipulatorState.Zero;
            }
        }

        private void BinderFirstChangeState(float value){
            if (value < 0.4f)
            {
                binderFirstManipulatorState = ManipulatorState.Down;
            }
            else if (value > 0.6f)
            {
                binderFirstManipulatorState = ManipulatorState.Up;
            }
            else
            {
                binderFirstManipulatorState = ManipulatorState.Zero;
            }
        }

        private void BinderSecondChangeState(float value){
            if (value < 0.4f)
            {
                binderSecondManipulatorState = ManipulatorState.Down;
            }
            else if (value > 0.6f)
            {
                binderSecondManipulatorState = ManipulatorState.Up;
            }
            else
            {
                binderSecondManipulatorState = ManipulatorState.Zero;
            }
        }

        private void SpanElevatorChangeState(float value)
        {
            if (value < 0.4f)
            {
                spanElevatorState = ManipulatorState.Down;
            }
            else if (value > 0.6f)
            {
                spanElevatorState = ManipulatorState.Up;
            }
            else
            {
                spanElevatorState = ManipulatorState.Zero;
            }
        }

       void Update()
       {
            switch (binderChasisManipulatorState)
            {
                case ManipulatorState.Up:
                    if (isTranslateAvailable)
                    {
                        // The chassis moves forward only while the second binder is at most 30
                        // units ahead of the first along world Z, and backward only while that gap
                        // is at least 0.5; a gap of 30.2, for example, blocks forward travel.
                        if ((binderSecond.position - binderFirst.position).z <= 30)
                        {
                            MoveChasis(translationSpeed * Time.deltaTime);
                        }
                    }
                    break;

                case ManipulatorState.Down:
                    if (isTranslateAvailable)
                    {
                        if ((binderSecond.position - binderFirst.position).z >= 0.5)
                        {
                            MoveChasis(-1 * translationSpeed * Time.deltaTime);
                        }
                    }
                    break;
            }
            switch (binderFirstManipulatorState)
            {
                case ManipulatorState.Up:
                    // Binder tilt works on the raw quaternion x component, so the limits -0.7..0
                    // and 0..0.6 are quaternion values, not degrees.
                    ApplyXRotation(binderFirst, (-1) * (rotationSpeed) * Time.deltaTime, -0.7f, 0.0f);
                    break;

                case ManipulatorState.Down:
                    ApplyXRotation(binderFirst, rotationSpeed * Time.deltaTime, -0.7f, 0.0f);
                    break;
            }

            switch (binderSecondManipulatorState)
            {
                case ManipulatorState.Up:
                    ApplyXRotation(binderSecond, (-1) * (rotationSpeed) * Time.deltaTime, 0f, 0.6f);
                    break;

                case ManipulatorState.Down:
                    ApplyXRotation(binderSecond, rotationSpeed * Time.deltaTime, 0f, 0.6f);
                    break;
            }

            switch (spanElevatorState)
            {
                case ManipulatorState.Up:
                    if (isBridgeTranslateAvailable)
                    {
                        // The elevator stays between 0.1 and 1.52 units above the machine's origin
                        // in world Y.
                        if ((spanElevator.position - transform.position).y <= 1.52)
                        {
                            ChangeYPosition(spanElevator, translationSpeed * Time.deltaTime);
                        }
                    }
                    break;

                case ManipulatorState.Down:
                    if (isBridgeTranslateAvailable)
                    {
                        if ((spanElevator.position - transform.position).y >= 0.1)
                        {
                            ChangeYPosition(spanElevator, -1 * translationSpeed * Time.deltaTime);
                        }
                    }
                    break;
            }

            // This flag is set after the elevator switch has run, so a change in contact takes
            // effect on the next frame.
            if (isTouching[0] && isTouching[1])
            {
                isBridgeTranslateAvailable = true;
            }
            else
            {
                isBridgeTranslateAvailable = false;
            }

            if (isTouching[0]){
                // A binder tilted beyond ±0.1 in quaternion x loses contact, but the body still
                // turns kinematic this frame; the next frame takes the else branch.
                if(binderFirst.localRotation.x < -0.1f || binderFirst.localRotation.x > 0.1f ){
                    isTouching[0] = false;
                }            
                // With the body kinematic and the first binder detached, MoveChasis shifts the
                // transform directly while the binder stays where it is in the world.
                rb.isKinematic = true;
                binderFirst.SetParent(null);
                
                if(isTouching[1]){
                    isTranslateAvailable = false;
                }else{
                    isTranslateAvailable = true;
                }
            }else{
                rb.isKinematic = false;
                // worldPositionStays true keeps the binder where it is in the world when it is
                // attached again.
                binderFirst.SetParent(transform, true);
                isTranslateAvailable = false;
            }

            if(isTouching[1]){
                 if(binderSecond.localRotation.x < -0.1f || binderSecond.localRotation.x > 0.1f ){
                        isTouching[1] = false;                        
                 }            

            }
       
       }

       /// <summary>
       /// Moves the transform along its forward axis by the given distance, writing the position
       /// directly rather than going through the rigidbody.
       /// </summary>
       private void MoveChasis(float speed) {
        Vector3 dirVector = transform.forward * speed;
        transform.position += dirVector;
       }
       
       private void ApplyXRotation(Transform binder, float speed, float limitFirst, 
       float limitSecond)
       {
            float newXRotation;
            // Callers already pass rotationSpeed times deltaTime, so the step is rotationSpeed ×
            // deltaTime²: a speed of 20 at 0.02 s per frame changes x by 0.008 per frame.
            newXRotation = Mathf.Clamp(binder.localRotation.x + speed * Time.deltaTime, limitFirst, limitSecond);
            // y and z are set to 0, so the binder can only tilt around its local X axis.
            binder.localRotation = new Quaternion(newXRotation, 0, 0, binder.localRotation.w);
       }


       private void ChangeYPosition(Transform part, float movement)
       {
            // Scaled the same way as ApplyXRotation: a translationSpeed of 20 at 0.02 s moves the
            // part 0.008 units per frame.
            Vector3 liftVector = Vector3.up * (movement * Time.deltaTime);
            part.position += liftVector;
       }

    }
}
