/*
 * Animates a road roller's drums each frame from the car controller's front-left and rear-left
 * wheel colliders: the front drum mount copies the steering angle, and each drum spins with its
 * wheel's rpm.
 */
using UnityEngine;

namespace Construction
{
    public class RollerControl : MonoBehaviour
    {
        [SerializeField]
        private Transform frontRoll;
        [SerializeField]
        private Transform frontRollDevice;
        [SerializeField]
        private Transform rearRoll;

        private RCCCarControllerV2 carControl;

        private void Start()
        {
            carControl = GetComponent<RCCCarControllerV2>();
        }

        void Update()
        {
            //Поворот руля катка
            Vector3 steerAngle = frontRollDevice.localEulerAngles;
            steerAngle.y = carControl.FrontLeftWheelCollider.steerAngle;
            frontRollDevice.localEulerAngles = steerAngle;

            //инерция вращения вала с вибратором
            float rpmFront = carControl.FrontLeftWheelCollider.rpm * 6f;
            // Multiplying rpm by 6 gives degrees per second (360 / 60), so the drum turns at the
            // same rate as the wheel.
            frontRoll.Rotate(rpmFront * Time.deltaTime, 0, 0);

            float rpmRear = carControl.RearLeftWheelCollider.rpm * 6f;
            rearRoll.Rotate(rpmRear * Time.deltaTime, 0, 0);        
        }
    }
}
