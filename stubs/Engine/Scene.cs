// Stand-in for the game engine (UnityEngine.SceneManagement, UnityEngine.AI): scene loading. Scenes
// are built by the code that the host registered for their names (Host.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the current frame (or of the current host call); at once when
        // nothing runs.
        public static void LoadScene(string sceneName)
        {
            World.RequestScene(sceneName);
        }
    }
}

// Named only by an unused using in the game's code; a namespace exists for other assemblies only
// when it holds a type.
namespace UnityEngine.AI
{
    internal static class NamespaceMarker
    {
    }
}
