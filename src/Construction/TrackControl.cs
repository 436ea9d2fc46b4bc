/*
 * Tilts a body transform from one joystick axis. Beyond ±0.6 the angle changes by 20 degrees per
 * second, is clamped to 0..70, and is applied as an X rotation on top of the rotation captured in
 * Start.
 */
using UnityEngine;
using CnControls;

namespace Construction
{
    public class TrackControl: MonoBehaviour{
        
        private const float BODY_ANGLE_MIN = 0;
        private const float BODY_ANGLE_MAX = 70;
        private const float BODY_SPEED = 20;
        private const float JOYSTICK_EPSILON = 0.6f;

        [SerializeField]
        private string scoopAxisName;
        [SerializeField]
        private Transform body;

        private Quaternion startBodyRotate;
        private float currentBodyAngle;


        private void Start() {
            startBodyRotate = body.localRotation;
        }

        void Update()
        {
            float axisValue = CnInputManager.GetAxis(scoopAxisName);
            
            if(axisValue < -JOYSTICK_EPSILON){
                RotateMainArm( - BODY_SPEED * Time.deltaTime);
            }
            else if(axisValue > JOYSTICK_EPSILON){
                RotateMainArm( BODY_SPEED * Time.deltaTime);
            }

        }
        public void RotateMainArm(float incrementDegree){
            // Example: at 5 degrees, a step of -0.4 gives 4.6; at 0.3 the same step gives -0.1,
            // which is clamped to 0.
            currentBodyAngle = Mathf.Min(Mathf.Max(currentBodyAngle +
             incrementDegree,
             BODY_ANGLE_MIN),
             BODY_ANGLE_MAX);
            var currentRotation = Quaternion.Euler(-currentBodyAngle, 0, 0);
            body.localRotation = startBodyRotate * currentRotation;
        }
    }
}
