// Stand-in for the Unity engine, written for this project: not a renderer.
// Meshes, materials, textures, fonts and cameras hold their data so it can be read back; nothing
// is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum CameraClearFlags { Skybox, SolidColor, Depth, Nothing }
    public enum TransparencySortMode { Default, Perspective, Orthographic }

    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
    }

    public sealed class Mesh : Object
    {
        // Arrays are copied in and out and replaced, never changed in place, as in the engine.
        Vector3[] m_Vertices = new Vector3[0];
        Vector2[] m_UV = new Vector2[0], m_UV2 = new Vector2[0], m_UV3 = new Vector2[0];
        Color[] m_Colors = new Color[0];
        int[][] m_SubMeshes = { new int[0] };

        public Mesh() { }

        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(m_UV2); } set { m_UV2 = Copy(value); } }
        public Vector2[] uv3 { get { return Copy(m_UV3); } set { m_UV3 = Copy(value); } }
        public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }

        public Color32[] colors32
        {
            get { return Array.ConvertAll(m_Colors, c => (Color32)c); }
            set { m_Colors = value == null ? new Color[0] : Array.ConvertAll(value, c => (Color)c); }
        }

        // All submeshes concatenated; setting it leaves a single submesh.
        public int[] triangles
        {
            get {
                var all = new List<int>();
                foreach (int[] s in m_SubMeshes) all.AddRange(s);
                return all.ToArray();
            }
            // This stub takes any array with no checks; Unity rejects, with a logged error, a
            // triangle array whose length is not a multiple of three or whose indices fall outside
            // the vertex array.
            set { m_SubMeshes = new[] { Copy(value) }; }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Length; }
            set {
                var resized = new int[Math.Max(0, value)][];
                for (int i = 0; i < resized.Length; i++) resized[i] = i < m_SubMeshes.Length ? m_SubMeshes[i] : new int[0];
                m_SubMeshes = resized;
            }
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Length) {
                Debug.LogError("SetTriangles: submesh index " + submesh + " out of range (subMeshCount " + m_SubMeshes.Length + ")");
                return;
            }
            var copy = (int[][])m_SubMeshes.Clone();
            copy[submesh] = Copy(triangles);
            m_SubMeshes = copy;
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_UV = m_UV2 = m_UV3 = new Vector2[0];
            m_Colors = new Color[0];
            m_SubMeshes = new[] { new int[0] };
        }

        /// <summary>
        /// This stub changes bounds only when it is set or by RecalculateBounds, while Unity also
        /// recomputes the bounds when a triangle array is assigned.
        /// </summary>
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices) {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            bounds = new Bounds { center = Vector3.Mul(min + max, 0.5f), size = max - min };
        }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        // The same instance as sharedMesh; one is created when there is none.
        public Mesh mesh
        {
            // Unity instead gives a copy of the shared mesh, made on first access and owned by
            // this filter, so edits to it don't reach other users of the shared mesh.
            get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        bool ownsMaterial;
        readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
                ownsMaterial = false;
            }
        }

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } }

        // The first read copies the shared material ("<name> (Instance)") and uses the copy from
        // then on, so changes stay with this renderer.
        public Material material
        {
            get {
                Material shared = sharedMaterial;
                if (shared == null) return null;
                if (!ownsMaterial) {
                    Material copy = new Material(shared);
                    copy.name = shared.name + " (Instance)";
                    m_Materials[0] = copy;
                    ownsMaterial = true;
                }
                return m_Materials[0];
            }
            set { sharedMaterial = value; ownsMaterial = true; }
        }

        [field: SerializeField] public bool receiveShadows { get; set; } = true;
        [field: SerializeField] public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        [field: SerializeField] public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
        [field: SerializeField] public bool useLightProbes { get; set; } = true;

        // The values are copied in and out.
        public void SetPropertyBlock(MaterialPropertyBlock properties) { block.CopyFrom(properties); }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.CopyFrom(block); }
    }

    public class MeshRenderer : Renderer { }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            floats.Clear();
            if (other != null) foreach (var p in other.floats) floats[p.Key] = p.Value;
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

        Shader(string name) { this.name = name; }

        // Any name gives a shader of that name; the same name gives the same instance.
        public static Shader Find(string name)
        {
            // Unity's Shader.Find returns null for a name that has no shader; here any unknown
            // name makes a new shader and stores it.
            if (name == null) return null;
            if (!byName.TryGetValue(name, out Shader s) || s == null) byName[name] = s = new Shader(name);
            return s;
        }
    }

    public class Material : Object
    {
        // SetInt stores a float, as in the engine.
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        /// <summary>
        /// Unity's Material(Shader) constructor is public; this stub offers it only inside the
        /// assembly, so other callers copy an existing material.
        /// </summary>
        internal Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            scales = new Dictionary<string, Vector2>(source.scales);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        internal override Object CloneObject() { return new Material(this); }

        public Shader shader { get; set; }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetInt(string name, int value) { floats[name] = value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color v) ? v : new Color(); }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture v) ? v : null; }
        public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
        public Vector2 GetTextureScale(string name) { return scales.TryGetValue(name, out Vector2 v) ? v : new Vector2(1f, 1f); }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
    }

    public class Texture : Object
    {
        internal int m_Width, m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public float mipMapBias { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        // Row-major, row 0 at the bottom.
        Color32[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
            : this(width, height, textureFormat, mipChain, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            // The format, mip-chain and linear arguments are ignored; pixels are always kept as
            // one level of Color32, unlike Unity, which allocates the requested format and mip
            // levels.
            Allocate(width, height);
        }

        // For the Resources loader: pixels already bottom row first.
        internal Texture2D(int width, int height, Color32[] bottomUpPixels)
        {
            m_Width = width;
            m_Height = height;
            pixels = bottomUpPixels;
        }

        void Allocate(int w, int h)
        {
            m_Width = Math.Max(0, w);
            m_Height = Math.Max(0, h);
            pixels = new Color32[m_Width * m_Height];
        }

        // Out-of-range coordinates wrap (Repeat) or clamp, by wrapMode.
        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return new Color();
            if (wrapMode == TextureWrapMode.Repeat) {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            } else {
                x = Math.Clamp(x, 0, m_Width - 1);
                y = Math.Clamp(y, 0, m_Height - 1);
            }
            return pixels[y * m_Width + x];
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != pixels.Length) {
                throw new UnityException("SetPixels32 called with invalid number of pixels in the array (" +
                    (colors == null ? 0 : colors.Length) + ", texture is " + m_Width + "x" + m_Height + ")");
            }
            pixels = (Color32[])colors.Clone();
        }

        // Reallocates; the old contents are dropped (cleared).
        public bool Resize(int width, int height)
        {
            if (width < 0 || height < 0) return false;
            Allocate(width, height);
            return true;
        }

        /// <summary>
        /// This stub does nothing, while Unity uploads the changed pixels to the GPU here; reads in
        /// this stub see changes without it.
        /// </summary>
        public void Apply() { }
    }

    public sealed class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text { get { return m_Text; } }
    }

    // Glyph metrics, filled in by the host.
    public struct CharacterInfo
    {
        public int index;
        public int advance { get; set; }
        public int glyphWidth { get; set; }
        public int glyphHeight { get; set; }
        public int minX { get; set; }
        public int minY { get; set; }
        public Vector2 uvBottomLeft { get; set; }
        public Vector2 uvBottomRight { get; set; }
        public Vector2 uvTopLeft { get; set; }
        public Vector2 uvTopRight { get; set; }
    }

    // Holds the metrics the host gives it; it rasterizes nothing.
    public sealed class Font : Object
    {
        public Font() { }

        public Material material { get; set; }
        public int lineHeight { get; set; }
        public int ascent { get; set; }
        public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];

        // Stand-in only: the glyphs a dynamic font can render (none: a font with fixed characterInfo).
        public CharacterInfo[] dynamicGlyphs { get; set; } = new CharacterInfo[0];

        // A dynamic font adds the requested characters it can render to characterInfo.
        public void RequestCharactersInTexture(string characters)
        {
            var list = new List<CharacterInfo>(characterInfo ?? new CharacterInfo[0]);
            foreach (char ch in characters ?? "") {
                foreach (CharacterInfo ci in dynamicGlyphs ?? new CharacterInfo[0]) {
                    if (ci.index == ch && !list.Exists(x => x.index == ch)) list.Add(ci);
                }
            }
            characterInfo = list.ToArray();
        }

        // Looks the character up in characterInfo by index.
        public bool GetCharacterInfo(char ch, out CharacterInfo info)
        {
            if (characterInfo != null) {
                foreach (CharacterInfo ci in characterInfo) {
                    if (ci.index == ch) { info = ci; return true; }
                }
            }
            info = new CharacterInfo();
            return false;
        }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Unity has a settable fieldOfView property, 60 by default; this stub has no such
        /// property, so perspective rays always use a vertical field of view of 60 degrees.
        /// </summary>
        const float perspectiveFieldOfView = 60f;

        [field: SerializeField] public bool orthographic { get; set; }
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;
        [field: SerializeField] public float nearClipPlane { get; set; } = 0.3f;
        [field: SerializeField] public float farClipPlane { get; set; } = 1000f;
        [field: SerializeField] public float depth { get; set; }
        [field: SerializeField] public int cullingMask { get; set; } = -1;
        [field: SerializeField] public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        [field: SerializeField] public TransparencySortMode transparencySortMode { get; set; }

        // Screen point in pixels, y from the bottom; the whole screen is the viewport.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float half = Screen.height / 2f;
            float sx = (pos.x - Screen.width / 2f) / half;
            float sy = (pos.y - half) / half;
            Quaternion rot = transform.rotation;
            if (orthographic) {
                Vector3 offset = rot * new Vector3(sx * orthographicSize, sy * orthographicSize, 0f);
                return new Ray(transform.position + offset, rot * Vector3.forward);
            }
            float t = (float)Math.Tan(perspectiveFieldOfView * Math.PI / 360.0);
            // This ray, like the orthographic one, starts at the camera's own position, while
            // Unity's ScreenPointToRay starts the ray on the near clip plane.
            return new Ray(transform.position, rot * new Vector3(sx * t, sy * t, 1f));
        }
    }

    public sealed class GUILayer : Behaviour { }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }
}
