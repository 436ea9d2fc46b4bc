/*
 * Controls an excavator: while its rigidbody moves along its forward axis it only scrolls the
 * track textures and silences the hydraulics. When stopped, it turns the tower and rotates the
 * arm, small arm and scoop about their local z from input axes. Joint limits are offsets from each
 * joint's angle captured in Awake. The hydraulic sound is switched only when the wanted state
 * changes, and a Car component, if present, gets a callback that makes the rigidbody kinematic in
 * WorkMode.
 */
using UnityEngine;

using CnControls;
using UnityStandardAssets.CrossPlatformInput;
using Construction;

public class ExcavatorController : MonoBehaviour {

    [SerializeField]
    Transform holeArm;

    [SerializeField]
    Transform smallArm;

    [SerializeField]
    Transform scoop;

    [SerializeField]
    Transform tower;

    [SerializeField]
    Material leftTrack;

    [SerializeField]
    Material rightTrack;

    [SerializeField]
    string armInputAxis;

    [SerializeField]
    string smallArmInputAxis;

    [SerializeField]
    string scoopInputAxis;

    Rigidbody rb;

    [SerializeField]
    float trackMovementSpeed = 0.05f;

    [SerializeField]
    float trackRotationSpeed = 0.25f;

    float speedOfExcavator = 20;
    
    float speedOfArm = 20;
    float speedOfScoop = 50;

    float holeArmMaxAngle = 30;

    float holeArmMinAngle = -30;

    float smallArmMaxAngle = 60;

    float smallArmMinAngle = -30;

    float scoopMaxAngle = 100;

    float scoopMinAngle = -80;

    [SerializeField]
    private AudioSource hydraulicSound;

    private float initialHoleArmAngle;
    private float initialSmallArmAngle;
    private float initialScoopAngle;

    private bool playHydraulicSound;
    private bool currentHydraulicStatus;

    private GUIController guiController;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();

        // Start angles in degrees, so the degree limits below are taken from the authored pose.
        initialHoleArmAngle = LocalAngle(holeArm);
        initialSmallArmAngle = LocalAngle(smallArm);
        initialScoopAngle = LocalAngle(scoop);

        currentHydraulicStatus = false;
        var carControl = GetComponent<Car>();
        if (carControl != null)
        {
            // In WorkMode the rigidbody is made kinematic so physics no longer moves it; any other
            // mode sets it back to non-kinematic.
            carControl.SetChangeModeFunc((DrivingMode mode) =>
            {
                GetComponent<Rigidbody>().isKinematic = mode == DrivingMode.WorkMode;
            });
        }
    }


	// Update is called once per frame
	void Update () {
		
        float currentSpeed = Vector3.Dot(GetComponent<Rigidbody>().velocity, gameObject.transform.forward);
        // Any forward or backward motion above 0.01 ends the frame here, so the tower and arms
        // cannot be worked while driving.
        if (Mathf.Abs(currentSpeed) > 0.01f)
        {
            ApllyTrackOffset();
            HydraulicSound(false);
            currentHydraulicStatus = false;
            return;
        }

        playHydraulicSound = false;

        float towerAxis = CnInputManager.GetAxis("ExcavatorHorizontal");
        // Unlike the joints, the tower has no limit and turns in proportion to the axis value.
        if (towerAxis != 0)
        {
            Vector3 rotation = tower.transform.localEulerAngles;
            rotation.y += speedOfExcavator * towerAxis * Time.deltaTime;
            tower.transform.localEulerAngles = rotation;
            playHydraulicSound = true;
        }

        float armAxis = CnInputManager.GetAxis(armInputAxis);
        float smallArmAxis = CnInputManager.GetAxis(smallArmInputAxis);
        float scoopAxis = CnInputManager.GetAxis(scoopInputAxis);

        // Example: a hole arm captured at 10 degrees may move between -20 and 40.
        ApllyRotationTransform(armAxis, holeArm, initialHoleArmAngle + holeArmMinAngle, holeArmMaxAngle + initialHoleArmAngle, speedOfArm);
        ApllyRotationTransform(smallArmAxis, smallArm, initialSmallArmAngle + smallArmMinAngle, smallArmMaxAngle + initialSmallArmAngle, speedOfArm);
        ApllyRotationTransform(scoopAxis, scoop, initialScoopAngle + scoopMinAngle, scoopMaxAngle + initialScoopAngle, speedOfScoop);

        // AudioSource.Play restarts the clip, so it is called only when the wanted state changes,
        // not every frame with input.
        if (currentHydraulicStatus != playHydraulicSound)
        {
            HydraulicSound(playHydraulicSound);
            currentHydraulicStatus = playHydraulicSound;
        }
    }

    private static float LocalAngle(Transform rotator)
    {
        // Maps Unity's 0 to 360 euler z to -180 to 180, so 350 becomes -10 and limits on both
        // sides of zero compare correctly.
        return rotator.localEulerAngles.z > 180 ? rotator.localEulerAngles.z - 360 : rotator.localEulerAngles.z;
    }

    private void ApllyRotationTransform(float axis, Transform rotator, float minAngle, float maxAngle, float speed)
    {
        float localAngle = LocalAngle(rotator);

        // Axis values between -0.6 and 0.6 leave the joint still. The limit is checked before the
        // step, so a joint can pass it by one step: at 29.9 with speed 20 and deltaTime 0.02 it
        // ends at 30.3.
        if (axis > 0.6f && localAngle < maxAngle)
        {
            rotator.transform.localEulerAngles = new Vector3(rotator.transform.localEulerAngles.x, rotator.transform.localEulerAngles.y,
                                                          rotator.transform.localEulerAngles.z + speed * Time.deltaTime);
            playHydraulicSound = true;
        }
        else if (axis < -0.6f && localAngle > minAngle)
        {
            rotator.transform.localEulerAngles = new Vector3(rotator.transform.localEulerAngles.x, rotator.transform.localEulerAngles.y,
                                                          rotator.transform.localEulerAngles.z - speed * Time.deltaTime);
            playHydraulicSound = true;
        }
    }

    private void HydraulicSound(bool enable)
    {
        if (enable)
        {
            hydraulicSound.Play();
        }
        else
        {
            hydraulicSound.Stop();
        }
    }
        

    private void ApllyTrackOffset()
    {
        var verticalAxis = CnInputManager.GetAxis("ExcavatorMovingVertical");
        var horizontalAxis = CnInputManager.GetAxis("ExcavatorMovingHorizontal");

        // Mathf.Sign returns 1 for zero, so without vertical input the tracks scroll as if driving
        // forward.
        leftTrack.mainTextureOffset -= new Vector2(0,
                                                   rb.velocity.magnitude * Mathf.Sign(verticalAxis) * trackMovementSpeed * Time.deltaTime);

        rightTrack.mainTextureOffset -= new Vector2(0,
                                                    rb.velocity.magnitude * Mathf.Sign(verticalAxis) * trackMovementSpeed * Time.deltaTime);

        // The turning scroll applies only with clear steering and little throttle, that is, when
        // turning in place.
        if (Mathf.Abs(horizontalAxis) > 0.2f && Mathf.Abs(verticalAxis) < 0.3f)
        {
            leftTrack.mainTextureOffset -= new Vector2(0, horizontalAxis * trackRotationSpeed * Time.deltaTime);
            rightTrack.mainTextureOffset += new Vector2(0, horizontalAxis * trackRotationSpeed * Time.deltaTime);
        }

    }


}
