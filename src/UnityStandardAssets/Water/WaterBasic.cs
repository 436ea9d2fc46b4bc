/*
 * Scrolls a water material's wave offset over time, in the editor as well as in play mode; it
 * writes the shared material, so every renderer using it moves together.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    public class WaterBasic : MonoBehaviour
    {
        private void Update()
        {
            Renderer renderer = this.GetComponent<Renderer>();
            if (!renderer)
            {
                return;
            }
            Material sharedMaterial = renderer.sharedMaterial;
            if (!sharedMaterial)
            {
                return;
            }
            Vector4 waveSpeed = sharedMaterial.GetVector("WaveSpeed");
            float waveScale = sharedMaterial.GetFloat("_WaveScale");
            float time = Time.time / 20f;
            Vector4 offset = waveSpeed * (time * waveScale);
            // Each component wraps into [0,1), e.g. 2.3 becomes 0.3, which keeps the offset small
            // as time grows.
            Vector4 wrappedOffset = new Vector4(Mathf.Repeat(offset.x, 1f), Mathf.Repeat(offset.y, 1f), Mathf.Repeat(offset.z, 1f), Mathf.Repeat(offset.w, 1f));
            sharedMaterial.SetVector("_WaveOffset", wrappedOffset);
        }
    }
}
