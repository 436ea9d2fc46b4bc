using UnityEngine;

namespace Construction
{
    /// <summary>
    /// Marker for an object that a deform zone waits to see moved out of it.
    /// </summary>
    public class Deformable : MonoBehaviour
    {
    }
}
