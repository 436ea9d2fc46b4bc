/*
 * Marker component with no behaviour; Content keeps an array of these as the pieces it shows or
 * hides.
 */
using UnityEngine;

namespace Construction
{
    public class PartOfContent : MonoBehaviour
    {
        
    }
}
