// Stand-in for the game engine (UnityEngine): the engine's own components and assets. They draw, play
// and animate nothing; they keep their state so that the game and the host can read it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly List<string> m_Triggers = new List<string>();

        // Host side: every trigger set, in order.
        public IReadOnlyList<string> triggers
        {
            get { return m_Triggers; }
        }

        public void SetTrigger(string name)
        {
            // The name is only recorded and no controller runs, so the trigger is never consumed
            // or reset. The engine's Animator clears a trigger once a transition uses it.
            m_Triggers.Add(name);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private int m_PlayCount;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        // Host side: how many times Play started the clip from the beginning.
        public int playCount
        {
            get { return m_PlayCount; }
        }

        public void Play()
        {
            // There is no clip, so the source counts as playing until Stop is called. The engine's
            // isPlaying also turns false when a non-looping clip ends.
            m_Playing = true;
            m_PlayCount++;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }

    public sealed class ParticleSystem : Component
    {
        private bool m_Playing;
        private int m_PlayCount;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        // Host side: how many times Play was called on this system.
        public int playCount
        {
            get { return m_PlayCount; }
        }

        public void Play(bool withChildren = true)
        {
            foreach (var system in Systems(withChildren))
            {
                // Playing stays true until Stop is called. The engine's non-looping system also
                // stops by itself once its duration has run out.
                system.m_Playing = true;
                system.m_PlayCount++;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var system in Systems(withChildren))
            {
                system.m_Playing = false;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    public class Material : Object
    {
        [SerializeField]
        private Vector2 m_MainTextureOffset;
        private readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Vector2 mainTextureOffset
        {
            get { return m_MainTextureOffset; }
            set { m_MainTextureOffset = value; }
        }

        public Vector4 GetVector(string name)
        {
            return m_Vectors.TryGetValue(name, out var value) ? value : new Vector4(0f, 0f, 0f, 0f);
        }

        public void SetVector(string name, Vector4 value)
        {
            m_Vectors[name] = value;
        }

        public float GetFloat(string name)
        {
            return m_Floats.TryGetValue(name, out var value) ? value : 0f;
        }

        // Host side: a property as a material file would hold it.
        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private Material m_SharedMaterial;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        [SerializeField]
        private Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                var positions = new Vector3[Math.Max(0, value)];
                Array.Copy(m_Positions, positions, Math.Min(m_Positions.Length, positions.Length));
                m_Positions = positions;
            }
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }

        // Host side: a point of the line.
        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField]
        private RenderTexture m_TargetTexture;
        [SerializeField]
        private bool m_Orthographic;
        [SerializeField]
        private float m_OrthographicSize = 5f;
        [SerializeField]
        private float m_FieldOfView = 60f;

        // The first enabled camera tagged "MainCamera" on an active scene object.
        public static Camera main
        {
            get
            {
                foreach (var c in World.components)
                {
                    if (c is Camera camera && !camera.destroyed && camera.enabled && camera.CompareTag("MainCamera") && camera.gameObject.IsLive)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_ClearFlags; }
            set { m_ClearFlags = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        /// <summary>
        /// Draws nothing, so a target texture receives no image. The engine renders the camera's
        /// view into that texture.
        /// </summary>
        public void Render()
        {
        }

        // Pixels from the bottom left of the target texture (or of the screen), z = depth in front.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float width = m_TargetTexture ? m_TargetTexture.width : Screen.width;
            float height = m_TargetTexture ? m_TargetTexture.height : Screen.height;
            var aspect = width / height;
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight;
            if (m_Orthographic)
            {
                halfHeight = m_OrthographicSize;
            }
            else
            {
                halfHeight = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            }
            var x = (local.x / (halfHeight * aspect) + 1f) * 0.5f * width;
            var y = (local.y / halfHeight + 1f) * 0.5f * height;
            return new Vector3(x, y, local.z);
        }
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width
        {
            get { return m_Width; }
        }

        public virtual int height
        {
            get { return m_Height; }
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>
        /// The format and the mip chain are ignored, and only the size is kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>
        /// Copies nothing. The engine reads the rectangle from RenderTexture.active, or from the
        /// screen, into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        // No pixels are kept: the encoding is empty.
        public byte[] EncodeToPNG()
        {
            return new byte[0];
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }

        public static RenderTexture active { get; set; }
    }

    public class Terrain : Behaviour
    {
        [SerializeField]
        private TerrainData m_TerrainData;

        public TerrainData terrainData
        {
            get { return m_TerrainData; }
            set { m_TerrainData = value; }
        }
    }

    // Heights are 0..1 fractions of size.y, indexed [z, x] as the engine does.
    public class TerrainData : Object
    {
        private float[,] m_Heights = new float[33, 33];
        private Vector3 m_Size = new Vector3(1000f, 600f, 1000f);

        /// <summary>
        /// Fixed at 33 here, with no setter. The engine's TerrainData lets both heightmapResolution
        /// and size be set.
        /// </summary>
        public int heightmapResolution
        {
            get { return m_Heights.GetLength(0); }
        }

        public Vector3 size
        {
            get { return m_Size; }
        }

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            Check(xBase, yBase, width, height);
            var result = new float[height, width];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    result[y, x] = m_Heights[yBase + y, xBase + x];
                }
            }
            return result;
        }

        public void SetHeights(int xBase, int yBase, float[,] heights)
        {
            int height = heights.GetLength(0), width = heights.GetLength(1);
            Check(xBase, yBase, width, height);
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    m_Heights[yBase + y, xBase + x] = heights[y, x];
                }
            }
        }

        private void Check(int xBase, int yBase, int width, int height)
        {
            var resolution = heightmapResolution;
            if (xBase < 0 || yBase < 0 || width < 0 || height < 0 || xBase + width > resolution || yBase + height > resolution)
            {
                throw new ArgumentOutOfRangeException("Trying to access out-of-bounds terrain height information.");
            }
        }
    }
}
