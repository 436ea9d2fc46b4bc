/*
 * A helper on a camera that renders one frame into an offscreen texture of the configured size and
 * writes it as a PNG to TEXTURE_PATH, a path relative to the working directory. Ticking
 * takeHiResShot triggers it in LateUpdate, and the flag is then cleared so only one image is
 * written.
 */
using System.IO;
using UnityEngine;

namespace Construction
{
    public class TakeScreenshot : MonoBehaviour
    {
        private const string TEXTURE_PATH = "Assets/Textures/Map1.png";

        /// <summary>
        /// Ticked in the inspector to take one shot; LateUpdate clears it again.
        /// </summary>
        [SerializeField]
        private bool takeHiResShot;
        private Camera camera;

        [SerializeField]
        private int textureWidth = 921;

        [SerializeField]
        private int textureHeight = 899;

        private void Awake()
        {
            camera = GetComponent<Camera>();
        }

        private void LateUpdate()
        {
            if (takeHiResShot)
            {
                // The third argument requests a 24-bit depth buffer for the offscreen render.
                RenderTexture rt = new RenderTexture(textureWidth, textureHeight, 24);
                // Redirects this camera's output into rt for the following Render call.
                camera.targetTexture = rt;
                Texture2D screenShot = new Texture2D(textureWidth, textureHeight, TextureFormat.RGB24, false);
                camera.Render();
                // ReadPixels copies from the active render texture, so rt must be active before
                // the read.
                RenderTexture.active = rt;
                screenShot.ReadPixels(new Rect(0, 0, textureWidth, textureHeight), 0, 0);
                // Restores rendering to the screen and releases the active target before rt is
                // destroyed.
                camera.targetTexture = null;
                RenderTexture.active = null;
                Destroy(rt);
                byte[] bytes = screenShot.EncodeToPNG();

                // WriteAllBytes replaces any existing file at that path.
                File.WriteAllBytes(TEXTURE_PATH, bytes);
                Debug.Log(string.Format("Took screenshot to: {0}", TEXTURE_PATH));
                takeHiResShot = false;
            }
        }
    }
}
