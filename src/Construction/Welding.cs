/*
 * Marker component with no behaviour; WeldingZone starts welding when a collider carrying it
 * enters.
 */
using UnityEngine;

namespace Construction
{
    public class Welding : MonoBehaviour
    {
       
    }
}
