namespace GM.Localization
{
    /// <summary>
    /// The localization library's name for the game's singleton.
    /// </summary>
    public class MonoSingleton<T> : Singleton<T> where T : UnityEngine.MonoBehaviour
    {
    }
}
