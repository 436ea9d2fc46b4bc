/*
 * Turns two joystick axes into clamped rotations of a loader arm and its scoop. Each frame, an
 * axis value beyond ±0.6 moves the matching angle at a fixed number of degrees per second. The
 * accumulated angle is clamped and then applied as an X rotation on top of the local rotation
 * captured in Start, so Start must run before any rotate call.
 */
using CnControls;
using UnityEngine;

namespace Construction
{
    public class FrontalLoaderControl : MonoBehaviour
    {
        private const float ARM_ANGLE_MIN = 0;
        private const float ARM_ANGLE_MAX = 70;
        private const float ARM_SPEED = 10;
        private const float SCOOP_ANGLE_MIN = -110f;
        private const float SCOOP_ANGLE_MAX = 40f;
        private const float SCOOP_SPEED = 20;
        /// <summary>
        /// Axis values between -0.6 and 0.6 are ignored, so small stick deflections do nothing.
        /// </summary>
        private const float JOYSTICK_EPSILON = 0.6f;
        
        [SerializeField]
        private Transform arm;
        [SerializeField]
        private ScoopControl scoop;
        [SerializeField]
        private string armAxisName;
        [SerializeField]
        private string scoopAxisName;

        private Quaternion startArmRotate;
        /// <summary>
        /// Angles accumulate from 0, relative to the start rotations; the arm stays within 0..70
        /// degrees and the scoop within -110..40.
        /// </summary>
        private float currentArmAngle;
        private Quaternion startScoopRotate;
        private float currentScoopAngle;

        private void Start()
        {
            startArmRotate = arm.localRotation;
            startScoopRotate = scoop.transform.localRotation;
        }
     
        void Update()
        {
            float axisValue = CnInputManager.GetAxis(armAxisName);
            if(axisValue < -JOYSTICK_EPSILON){
                RotateMainArm( - ARM_SPEED * Time.deltaTime);
            }
            else if(axisValue > JOYSTICK_EPSILON){
                RotateMainArm( ARM_SPEED * Time.deltaTime);
            }

            axisValue = CnInputManager.GetAxis(scoopAxisName);
            if(axisValue < -JOYSTICK_EPSILON){
                RotateScoop( - SCOOP_SPEED * Time.deltaTime);
            }
            else if(axisValue > JOYSTICK_EPSILON){
                RotateScoop( SCOOP_SPEED * Time.deltaTime);
            }
        }

        public void RotateMainArm(float incrementDegree){
            // Clamp example: at 69.9 with an increment of 0.2, the sum 70.1 becomes 70, so holding
            // the stick past a limit has no effect.
            currentArmAngle = Mathf.Min(Mathf.Max(currentArmAngle + incrementDegree, ARM_ANGLE_MIN), 
                ARM_ANGLE_MAX);
            var currentRotation = Quaternion.Euler(-currentArmAngle, 0, 0);
            arm.localRotation = startArmRotate * currentRotation;
        }
        public void RotateScoop(float incrementDegree){
            currentScoopAngle = Mathf.Min(Mathf.Max(currentScoopAngle + incrementDegree, SCOOP_ANGLE_MIN), 
            SCOOP_ANGLE_MAX);
            var currentRotation = Quaternion.Euler(-currentScoopAngle, 0, 0);
            scoop.transform.localRotation = startScoopRotate * currentRotation;
        }

    }
}
