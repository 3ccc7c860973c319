// Stand-in for the Unity engine, written for this project: cameras, shaders, materials and renderers, with no drawing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera that looks along +z from its position, unrotated: orthographicSize is
    /// half the view's height in world units, and a screen point's z is the depth from the camera.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private Rect m_PixelRect = new Rect(0, 0, Screen.width, Screen.height);

        [SerializeField]
        private float m_OrthographicSize = 5f;

        public Rect pixelRect
        {
            get { return m_PixelRect; }
            set { m_PixelRect = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float aspect
        {
            get { return m_PixelRect.width / m_PixelRect.height; }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.localPosition;
            float unitsPerPixel = 2f * m_OrthographicSize / m_PixelRect.height;
            return new Vector3(
                m_PixelRect.xMin + m_PixelRect.width * 0.5f + (position.x - eye.x) / unitsPerPixel,
                m_PixelRect.yMin + m_PixelRect.height * 0.5f + (position.y - eye.y) / unitsPerPixel,
                position.z - eye.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.localPosition;
            float unitsPerPixel = 2f * m_OrthographicSize / m_PixelRect.height;
            return new Vector3(
                eye.x + (position.x - m_PixelRect.xMin - m_PixelRect.width * 0.5f) * unitsPerPixel,
                eye.y + (position.y - m_PixelRect.yMin - m_PixelRect.height * 0.5f) * unitsPerPixel,
                eye.z + position.z);
        }
    }

    /// <summary>
    /// The stand-in compiles no shader source, so every shader has the engine's default queue,
    /// Geometry (2000).
    /// </summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, float> s_GlobalFloats = new Dictionary<string, float>();

        private Shader()
        {
        }

        public int renderQueue
        {
            get { return 2000; }
        }

        public static Shader Find(string name)
        {
            Shader shader;
            if (s_Shaders.TryGetValue(name, out shader) == false)
                s_Shaders[name] = shader = new Shader { name = name };
            return shader;
        }

        public static void SetGlobalFloat(string name, float value)
        {
            s_GlobalFloats[name] = value;
        }

        public static float GetGlobalFloat(string name)
        {
            float value;
            s_GlobalFloats.TryGetValue(name, out value);
            return value;
        }
    }

    public class Material : Object
    {
        private int m_RenderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        /// <summary>
        /// The shader's queue until one is set.
        /// </summary>
        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : shader.renderQueue; }
            set { m_RenderQueue = value; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material[] m_Materials = new Material[0];

        public Material[] materials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }
}
