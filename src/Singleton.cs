using UnityEngine;

/// <summary>
/// The one live instance of T: the one already in the scene, or one made on a new GameObject when
/// there is none. Subclasses keep their own Awake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (!IsAwake)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }

            return instance;
        }
    }

    /// <summary>
    /// True while an instance exists; never creates one.
    /// </summary>
    public static bool IsAwake
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }

            return instance != null;
        }
    }

    public static void Activate()
    {
        _ = Instance;
    }
}
