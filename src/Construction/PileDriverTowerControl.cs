/*
 * Drives a tracked pile driver. Tower rotation comes from a joystick axis, while the drill, tube
 * and hook slides come from GUI events that map a 0..1 value to up, down or stop. Update applies
 * those states every frame, scrolls the track textures while the body moves, locks the tower and
 * the car controller's drive mode while the drill is below a threshold, and redraws two cables.
 * Movement methods set a shared sound flag that HydraulicSound reads and then clears at the end of
 * each frame.
 */
using UnityEngine;

namespace Construction
{
    public class PileDriverTowerControl : MonoBehaviour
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
        /// <summary>
        /// Speeds are per second, because every caller multiplies them by Time.deltaTime; the
        /// positions are Y offsets added to each part's starting local position.
        /// </summary>
        public float ROTATE_SPEED = 20f;

        public float DRILL_SPEED = 4f;
        public float DRILL_MIN_POSITION = 0f;
        public float DRILL_MAX_POSITION = 10f;

        public float TUBE_SPEED = 4f;
        public float TUBE_MIN_POSITION = 0f;
        public float TUBE_MAX_POSITION = 10f;

        public float HOOK_SPEED = 1.2f;
        public float HOOK_MIN_POSITION = 0f;
        public float HOOK_MAX_POSITION = 5f;

        /// <summary>
        /// The drill offset is clamped to DRILL_MIN_POSITION..DRILL_MAX_POSITION, so the lock
        /// engages only when the minimum is set below -140.
        /// </summary>
        private const float MIN_DRILL_OFFSET_FOR_BLOCK = -140f;

        [Header("AUDIO")]
        [SerializeField]
        private AudioSource hydraulicSound;

        public Vector3 currentDrillOffset;
        private Vector3 startDrillLocation;
        public Transform drillMark;
        public Transform tubeMark;

        public Vector3 currentTubeOffset;
        private Vector3 startTubeLocation;

        public Vector3 currentHookOffset;
        private Vector3 startHookLocation;

        /// <summary>
        /// Set by any rotate or move call during the frame and cleared by HydraulicSound at the end
        /// of Update, so it marks whether anything moved this frame.
        /// </summary>
        private bool playHydraulicSound;
        /// <summary>
        /// True while the drill offset is below the threshold; it blocks tower rotation and the
        /// car's current drive mode.
        /// </summary>
        private bool isDrilled;


        private ManipulatorState drillManipulatorState = ManipulatorState.Zero;
        private ManipulatorState hookManipulatorState = ManipulatorState.Zero;
        private ManipulatorState tubeManipulatorState = ManipulatorState.Zero;


        void Start()
        {
            startDrillLocation = drill.transform.localPosition;
            startTubeLocation = tube.transform.localPosition;
            startHookLocation = hook.transform.localPosition;

            // Each GUI event delivers a float, which the handlers split into Down below 0.4, Up
            // above 0.6 and Zero in between; for example, 0.5 stops the part.
            Singleton<GUIController>.Instance.AddEventListener(DrillTagEvent, DrillChangeState);
            Singleton<GUIController>.Instance.AddEventListener(TubeTagEvent, TubeChangeState);
            Singleton<GUIController>.Instance.AddEventListener(HookTagEvent, HookChangeState);

            // Draws the cables once before the first Update, so they start at the parts'
            // positions.
            UpdateCable();
        }

        private void DrillChangeState(float value){
            if(value < 0.4f){
                drillManipulatorState = ManipulatorState.Down;
            }
            else if(value > 0.6f){
                drillManipulatorState = ManipulatorState.Up;
            }
            else{
                drillManipulatorState = ManipulatorState.Zero;
            }
        }

        private void TubeChangeState(float value){
            if(value < 0.4f){
                tubeManipulatorState = ManipulatorState.Down;
            }
            else if(value > 0.6f){
                tubeManipulatorState = ManipulatorState.Up;
            }
            else{
                tubeManipulatorState = ManipulatorState.Zero;
            }
        }

        private void HookChangeState(float value){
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

        private void Update()
        {

            // If car drive
            var speed = Vector3.Dot(GetComponent<Rigidbody>().velocity, gameObject.transform.forward);
            // Speed is the velocity component along the body's forward axis; the tracks scroll
            // only when it exceeds 0.01 in either direction.
            if (Mathf.Abs(speed) > 0.01f)
            {
                ApllyTrackOffset(speed);
            }

            //Handle rotating
            var axisValue = CnControls.CnInputManager.GetAxis(CraneTowerRotateAxis);
            // Rotation needs the axis value beyond ±0.01 and is refused while the drill is down,
            // so the tower cannot turn around a driven drill.
            if (axisValue < -0.01f && !isDrilled)
            {
                RotateTower(-1 * ROTATE_SPEED * Time.deltaTime);
            }
            else if (axisValue > 0.01f && !isDrilled)
            {
                RotateTower(ROTATE_SPEED * Time.deltaTime);
            }


            switch(drillManipulatorState){
                case ManipulatorState.Up:
                    MoveDrill(DRILL_SPEED * Time.deltaTime);
                    break;

                case ManipulatorState.Down:
                    MoveDrill(-1 * DRILL_SPEED * Time.deltaTime);
                    break;
            }

            switch (tubeManipulatorState) {
                case ManipulatorState.Up:
                    MoveTube(TUBE_SPEED * Time.deltaTime);
                    break;

                case ManipulatorState.Down:
                    MoveTube(-1 * TUBE_SPEED * Time.deltaTime);
                    break;
            }

            switch (hookManipulatorState)
            {
                case ManipulatorState.Up:
                    MoveHook(HOOK_SPEED * Time.deltaTime);
                    break;

                case ManipulatorState.Down:
                    MoveHook(-1 * HOOK_SPEED * Time.deltaTime);
                    break;
            }

            // At exactly the threshold, neither branch runs and isDrilled keeps its previous
            // value.
            if(currentDrillOffset.y < MIN_DRILL_OFFSET_FOR_BLOCK){
                isDrilled = true;
            }

            if(currentDrillOffset.y > MIN_DRILL_OFFSET_FOR_BLOCK){
                isDrilled = false;
            }

            // Calls the car controller only when the block state has to change, not on every
            // frame.
            if(isDrilled && !Singleton<CarController>.Instance.BlockedDriveMode){
                Singleton<CarController>.Instance.BlockCurrentDriveMode(true);
            }
            else if(!isDrilled && Singleton<CarController>.Instance.BlockedDriveMode){
                Singleton<CarController>.Instance.BlockCurrentDriveMode(false);
            }

            // Runs after all movement, so the flag reflects this frame's rotate and move calls
            // before it is cleared.
            HydraulicSound(playHydraulicSound);
            UpdateCable();
        }

        /// <summary>
        /// Forward motion (positive vertical input or speed above 0.03) scrolls both track textures
        /// by minus the velocity magnitude times deltaTime, and backward motion scrolls them the
        /// opposite way. Horizontal input then scrolls the two tracks in opposite directions at 3
        /// units per second. Example: at 2 units/s and a deltaTime of 0.02, each offset moves by
        /// 0.04.
        /// </summary>
        private void ApllyTrackOffset(float speed){

            var verticalAxis = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("PileDriverMovingVertical");
            var horizontalAxis = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("PileDriverMovingHorizontal");
            
            if(verticalAxis > 0 || speed > 0.03f){
                leftTrack.mainTextureOffset += new Vector2(0, -1 * (GetComponent<Rigidbody>().velocity.magnitude) * Time.deltaTime);
                rightTrack.mainTextureOffset += new Vector2(0, -1 * (GetComponent<Rigidbody>().velocity.magnitude) * Time.deltaTime);
            }
            else if(verticalAxis < 0 || speed < -0.03f){
                leftTrack.mainTextureOffset -= new Vector2(0, -1 * (GetComponent<Rigidbody>().velocity.magnitude) * Time.deltaTime);
                rightTrack.mainTextureOffset -= new Vector2(0, -1 * (GetComponent<Rigidbody>().velocity.magnitude) * Time.deltaTime);
            }
            
            leftTrack.mainTextureOffset -= new Vector2(0, horizontalAxis *3 * Time.deltaTime);
            rightTrack.mainTextureOffset += new Vector2(0, horizontalAxis *3 * Time.deltaTime);        
        }

        public void RotateTower(float incrementDegree) {
            towerModel.Rotate(0, incrementDegree, 0);
            playHydraulicSound = true;
        }

        /// <summary>
        /// Raising the drill requires the tube and drill marks to be more than 1.3 units apart
        /// vertically, while lowering is always allowed. The drill also spins 3 degrees per call in
        /// its direction of travel.
        /// </summary>
        public void MoveDrill(float incrementPos) {
            if(incrementPos > 0 && Mathf.Abs(tubeMark.position.y - drillMark.position.y) > 1.3f || incrementPos < 0)
            {
                if(incrementPos > 0)
                {
                    drill.Rotate(0,3.0f, 0);
                }else
                {
                    drill.Rotate(0, -3.0f, 0);
                }
                // Example: an offset of 9.95 plus an increment of 0.08 gives 10.03, which is
                // clamped to the default maximum of 10.
                currentDrillOffset.y = Mathf.Clamp(currentDrillOffset.y + incrementPos, this.DRILL_MIN_POSITION, this.DRILL_MAX_POSITION);
                drill.localPosition = startDrillLocation + currentDrillOffset;
                playHydraulicSound = true;
            }
        }

        public void MoveTube(float incrementPos) {
            // Mirrors MoveDrill: lowering the tube needs the marks more than 1.3 units apart, and
            // raising is always allowed.
            if(incrementPos < 0 && Mathf.Abs(tubeMark.position.y - drillMark.position.y) > 1.3f || incrementPos > 0)
            {
                currentTubeOffset.y = Mathf.Clamp(currentTubeOffset.y + incrementPos, this.TUBE_MIN_POSITION, this.TUBE_MAX_POSITION);
                tube.localPosition = startTubeLocation + currentTubeOffset;
                playHydraulicSound = true;
            }
        }

        /// <summary>
        /// The hook has no spacing check, only its clamp, which is 0..5 by default.
        /// </summary>
        public void MoveHook(float incrementPos) {
            currentHookOffset.y = Mathf.Clamp(currentHookOffset.y + incrementPos, this.HOOK_MIN_POSITION, this.HOOK_MAX_POSITION);
            hook.localPosition = startHookLocation + currentHookOffset;
            playHydraulicSound = true;
        }
        /// <summary>
        /// Play is called only when the source is not already playing, so a held control keeps one
        /// continuous sound instead of restarting it every frame.
        /// </summary>
        private void HydraulicSound(bool enable) {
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

        /// <summary>
        /// Each cable is optional; when present, it is redrawn as a straight segment between the
        /// world positions of its base and the moving part.
        /// </summary>
        private void UpdateCable() {
            if (cableLine != null) {
                cableLine.positionCount = 2;
                cableLine.SetPositions(new Vector3[2] {
                hookBase.position, hook.position
            });
            }
            if (cableDrill != null ) {
                cableDrill.positionCount = 2;
                cableDrill.SetPositions(new Vector3[2] {
                drillBase.position, drill.position
                });
            }
        }

    }
}
