// Replacements for two outside input packages (CnControls and the standard assets' cross-platform
// input): the joysticks answer the axis values that the input device gives, through the engine's Input.
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName)
        {
            return Input.GetAxis(axisName);
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name)
        {
            return Input.GetAxis(name);
        }
    }
}

// Named only by unused using lines of the game's files; a namespace is seen only through a type in it.
namespace TNRD { internal class Marker { } }
