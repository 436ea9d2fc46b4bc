/*
 * Component with empty Start and Update; FinishZone checks for it to tell moving objects apart
 * from other colliders.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
