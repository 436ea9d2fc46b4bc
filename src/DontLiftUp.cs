/*
 * Freezes the rigidbody completely while the car controller is in drive mode. Otherwise only Y
 * movement is left free, and the object is snapped back to its starting height whenever it rises
 * above it.
 */
using UnityEngine;
using Construction;

public class DontLiftUp : MonoBehaviour {
    private Rigidbody rb;
    private float yMaxPos;

    void Start () {
        rb = GetComponent<Rigidbody>();
        yMaxPos = transform.position.y;
    }

    void Update ()
    {               
        if (Singleton<CarController>.Instance.GetDriveMode == DrivingMode.DriveMode) {
            rb.constraints = RigidbodyConstraints.FreezeAll;
            return;
        } else {
            // XOR removes FreezePositionY from FreezeAll, leaving only vertical movement free.
            rb.constraints = RigidbodyConstraints.FreezeAll ^ RigidbodyConstraints.FreezePositionY;
        }
        if (transform.position.y > yMaxPos) { // прижать к земле если маущина оторвалась от земли
            Vector3 newPos = transform.position;
            transform.position = new Vector3(newPos.x, yMaxPos, newPos.z);
        }
    }
}
