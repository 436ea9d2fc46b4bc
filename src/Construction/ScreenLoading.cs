/*
 * A screen type with no behaviour of its own; other screens show it before loading the menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using GM.Localization;

namespace Construction
{
    public class ScreenLoading : Screen
    {
    }
}
