/*
 * A MonoBehaviour with empty Start and Update and no other members, so attaching it has no effect.
 */
using UnityEngine;

public class TaskFillCharge : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        
    }
}
