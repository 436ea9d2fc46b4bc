using UnityEngine;

namespace UnityStandardAssets.Water
{
    /// <summary>
    /// Runs in edit mode too, so the waves animate in the Scene view without pressing Play.
    /// </summary>
    [ExecuteInEditMode]
    public class WaterBasic : MonoBehaviour
    {
        private void Update()
        {
            Renderer component = this.GetComponent<Renderer>();
            if (!component)
            {
                return;
            }
            // Writes to the shared material, so every renderer using it gets the same offset.
            Material sharedMaterial = component.sharedMaterial;
            if (!sharedMaterial)
            {
                return;
            }
            Vector4 vector = sharedMaterial.GetVector("WaveSpeed");
            float num = sharedMaterial.GetFloat("_WaveScale");
            float num2 = Time.time / 20f;
            Vector4 vector2 = vector * (num2 * num);
            // Repeat wraps each component into [0,1), so offsets stay small however large
            // Time.time grows.
            Vector4 value = new Vector4(Mathf.Repeat(vector2.x, 1f), Mathf.Repeat(vector2.y, 1f), Mathf.Repeat(vector2.z, 1f), Mathf.Repeat(vector2.w, 1f));
            sharedMaterial.SetVector("_WaveOffset", value);
        }
    }
}
