/*
 * Two-member enum where Check is implicitly zero, so it is the default value.
 */
using UnityEngine;

namespace Construction
{
    public enum CheckState
    {
        Check,
        None
    } 
}
