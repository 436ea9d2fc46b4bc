/*
 * Flags enum of movement axes, where Both is the bitwise union of Horizontal and Vertical.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CnControls
{
    [Flags]
    public enum ControlMovementDirection
    {
        Horizontal = 1,
        Vertical = 2,
        Both = Horizontal | Vertical,
    }
}
