using UnityEngine;

namespace Construction
{
    /// <summary>
    /// Lowers the terrain's heightmap where content is scooped from it.
    /// </summary>
    public class TerrainDeformer : MonoBehaviour
    {
        public static TerrainDeformer Instance;

        [SerializeField]
        private Terrain terrain;

        /// <summary>
        /// How far one scoop lowers the ground, as a fraction of the terrain's height.
        /// </summary>
        [SerializeField]
        private float depth = 0.01f;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Lowers every height sample within radius samples of the position.
        /// </summary>
        public void DestroyTerrain(Vector3 position, int radius)
        {
            var data = terrain.terrainData;
            var resolution = data.heightmapResolution;
            var local = position - terrain.transform.position;
            var centerX = (int)(local.x / data.size.x * (resolution - 1));
            var centerZ = (int)(local.z / data.size.z * (resolution - 1));

            var startX = Mathf.Max(centerX - radius, 0);
            var startZ = Mathf.Max(centerZ - radius, 0);
            var endX = Mathf.Min(centerX + radius, resolution - 1);
            var endZ = Mathf.Min(centerZ + radius, resolution - 1);
            if (endX < startX || endZ < startZ)
            {
                return;
            }

            var heights = data.GetHeights(startX, startZ, endX - startX + 1, endZ - startZ + 1);
            for (var z = 0; z <= endZ - startZ; z++)
            {
                for (var x = 0; x <= endX - startX; x++)
                {
                    var dx = startX + x - centerX;
                    var dz = startZ + z - centerZ;
                    if (dx * dx + dz * dz <= radius * radius)
                    {
                        heights[z, x] = Mathf.Max(heights[z, x] - depth, 0);
                    }
                }
            }

            data.SetHeights(startX, startZ, heights);
        }
    }
}
