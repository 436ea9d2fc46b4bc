/*
 * Orbits a camera around a target transform, driven by the CnControls touch axes and a two-finger
 * pinch. Init must supply the target: it seeds yaw and pitch from the target's rotation and
 * parents a hidden marker cube to it. Each LateUpdate turns drag input into yaw x and pitch y and
 * pinch into distance, then rebuilds the camera pose from those values. When both axes stay idle,
 * a delayed Invoke sets isSetPositionNow, which the lerp toward the marker's rotation checks.
 */
using UnityEngine;

public class RCCCameraOrbit : MonoBehaviour
{
    public Transform target;
    private float x;
    private float y;
    public float distance = 10f;
    public float xSpeed = 250f;
    public float ySpeed = 120f;
    public float yMinLimit = -5f;
    public float yMaxLimit = 80f;
    public float heightKoef = 2f;
    public float minDist = 10f;
    public float maxDist = 50f;
    private Transform transform;
    private Transform playerTransform;
    private Vector3 angles;

    private Transform startPosition;
    private Quaternion rotation;
    private Vector3 position;

    private float xAxis;
    private float yAxis;
    Touch touchZero;
    Touch touchOne;
    Vector2 touchZeroPrevPos;
    Vector2 touchOnePrevPos;
    float prevTouchDeltaMag;
    float touchDeltaMag;
    float deltaMagnitudeDiff;

    private int xK;
    private int yK;

    private bool isFirstTap = true;

    private bool isCanSetPosition = true;
    private bool isSetPositionNow = true;
    public float k = 1f;

    /// <summary>
    /// Yaw x comes from the target's euler y and pitch y from its euler x, so the first frame keeps
    /// the player's facing.
    /// </summary>
    public void Init(Transform currentTransform)
    {
        transform = GetComponent<Transform>();
        playerTransform = currentTransform;
        target = currentTransform;
        angles = playerTransform.rotation.eulerAngles;
        x = angles.y;
        y = angles.x;

        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;

        CreateStartPositionObject();
    }

    private void CreateStartPositionObject()
    {
        // The cube serves only as a transform; with renderer and collider disabled it is neither
        // drawn nor hit.
        startPosition = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
        startPosition.GetComponent<MeshRenderer>().enabled = false;
        startPosition.GetComponent<Collider>().enabled = false;
        startPosition.SetParent(playerTransform);
        startPosition.name = "CamStartPosition";
    }

    private void SaveStartPosition()
    {
        startPosition.position = Camera.main.transform.position;
        startPosition.rotation = Camera.main.transform.rotation;
    }

    void LateUpdate()
    {
        if (target)
        {
            rotation = GetComponent<Transform>().rotation;
            position = GetComponent<Transform>().position;

            if (Input.GetMouseButton(0))
            {
                // The first held frame after the axes go idle only clears the flag, so rotation
                // starts on the next frame.
                if (isFirstTap)
                {
                    isFirstTap = false;
                }
                else
                {
                    if (Input.touchCount < 2)
                    {
                        xAxis = Mathf.Clamp(CnControls.CnInputManager.GetAxis("HorizontalTouch"), -1, 1);
                        yAxis = Mathf.Clamp(CnControls.CnInputManager.GetAxis("VerticalTouch"), -1, 1);

                        // With xAxis 1 and xSpeed 250, yaw grows 5 degrees per frame; pitch uses
                        // the inverted vertical axis and is clamped to yMinLimit..yMaxLimit.
                        x += xAxis * xSpeed * 0.02f;
                        y += -yAxis * ySpeed * 0.02f;
                        y = ClampAngle(y, yMinLimit, yMaxLimit);
                    }
                    else
                    {
                        if (Input.touchCount == 2)
                        {
                            touchZero = Input.GetTouch(0);
                            touchOne = Input.GetTouch(1);

                            touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                            touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                            prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                            touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                            // Positive when the fingers move together, so pinching in adds
                            // distance: a gap shrinking from 300 to 280 pixels adds 10.
                            deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                            distance += deltaMagnitudeDiff * 0.5f;
                        }
                    }
                }
            }

            // Runs every frame, so values pushed in from outside are also held to
            // minDist..maxDist.
            distance = Mathf.Clamp(distance, minDist, maxDist);

            // Both axes within 0.1 count as idle, which re-arms the first-tap skip.
            if (Mathf.Abs(CnControls.CnInputManager.GetAxis("HorizontalTouch")) <= 0.1f &&
                Mathf.Abs(CnControls.CnInputManager.GetAxis("VerticalTouch")) <= 0.1f)
            {
                isFirstTap = true;
                if (isCanSetPosition)
                {
                    isCanSetPosition = false;
                    // Scheduled once per idle stretch; isCanSetPosition blocks rescheduling until
                    // input resumes, and resuming does not cancel a pending call.
                    Invoke("StartSetPosition", 5f);
                }
            }
            else
            {
                isSetPositionNow = false;
                isCanSetPosition = true;
            }

            // With distance 10 and heightKoef 2, the camera sits 10 units back along the
            // rotation's forward axis from the target, then 2 units higher.
            rotation = Quaternion.Euler(y, x, 0);
            position = rotation * new Vector3(0f, 0f, -distance) + target.position + Vector3.up * heightKoef;

            GetComponent<Transform>().rotation = rotation;
            GetComponent<Transform>().position = position;

        }
    }

    private void StartSetPosition()
    {
        isSetPositionNow = true;
    }

    private void SetPosition()
    {
        if (isSetPositionNow)
        {
            // Lerp factor is Time.deltaTime times k; reading x and y back lets later drags
            // continue from the blended orientation.
            transform.rotation = Quaternion.Lerp(transform.rotation, startPosition.rotation, Time.deltaTime * k);
            x = transform.rotation.eulerAngles.y;
            y = transform.rotation.eulerAngles.x;
        }
    }

    /// <summary>
    /// Wraps by at most one turn before clamping, so 370 becomes 10 and then lands within min..max.
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f)
            angle += 360f;

        if (angle > 360f)
            angle -= 360f;

        return (Mathf.Clamp(angle, min, max));
    }

}
