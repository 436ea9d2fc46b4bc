/*
 * Holds only a public IsPlacing flag, false by default, with no logic.
 */
using UnityEngine;

namespace Construction
{
    public class PlacerMech : MonoBehaviour
    {
        public bool IsPlacing = false;
    }
}
