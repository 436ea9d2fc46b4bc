// Stand-in for the car-physics package (car controller, its on-screen buttons and its cameras). It
// simulates no driving: the host moves a car itself. It keeps what the game sets, and the follow
// camera takes its place behind and above the car.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public bool excavatorRotateDisable;
    public RCCUIController handbrakeUI;
    public WheelCollider FrontLeftWheelCollider;
    public WheelCollider RearLeftWheelCollider;
}

public class RCCUIController : MonoBehaviour
{
    public bool pressing;

    public void SimpulatePressKey()
    {
        pressing = true;
    }

    public void SimpulateReleaseKey()
    {
        pressing = false;
    }
}

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
    public float distance = 10f;
    public float height = 5f;
    public bool useSmoothRotation = true;

    public void Init()
    {
        if (playerCar == null)
        {
            return;
        }

        transform.position = playerCar.position - playerCar.forward * distance + Vector3.up * height;
        transform.LookAt(playerCar);
    }
}

public class RCCCamManager : MonoBehaviour
{
    public int resets;

    public void ResetCamera()
    {
        resets++;
        var carCamera = GetComponent<RCCCarCamera>();
        if (carCamera != null)
        {
            carCamera.enabled = true;
        }
    }
}
