/*
 * Raises its object by 0.7 units every frame, not scaled by frame time.
 */
using UnityEngine;

public class TakeoffShuttle : MonoBehaviour {
    private void Update() {
        transform.position = new Vector3(transform.position.x, transform.position.y + (0.7f), transform.position.z);
    }
}
