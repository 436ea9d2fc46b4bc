/*
 * A debug helper that deactivates itself outside debug builds and offers inspector context-menu
 * entries that set Time.timeScale to 0.5, 1, 2 or 4.
 */
using UnityEngine;

public class TestStuff : MonoBehaviour
{
    void Start()
    {
        if(!Debug.isDebugBuild)
        {
            gameObject.SetActive(false);
        }
    }

    [ContextMenu("SetTimeScaleX0.5")]
    public void TimeSet05()
    {
        Time.timeScale = 0.5f;
    }

    [ContextMenu("SetTimeScaleX1")]
    public void TimeSet1()
    {
        Time.timeScale = 1f;
    }

    [ContextMenu("SetTimeScaleX2")]
    public void TimeSet2()
    {
        Time.timeScale = 2f;
    }

    [ContextMenu("SetTimeScaleX4")]
    public void TimeSet4()
    {
        Time.timeScale = 4f;
    }
}
