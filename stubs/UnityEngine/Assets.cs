// Stands in for the engine's asset types: Texture, Texture2D, RenderTexture, Sprite, AudioClip,
// Material, Shader, Font, Mesh, TextAsset. They hold no pixels, samples or glyphs: art is not
// shipped, a load of it gives a blank one.
using System;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ATC_RGB4 = 35, ATC_RGBA8 = 36, ETC2_RGBA8 = 47 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

	public class Texture : Object
	{
		protected int m_width = 1, m_height = 1;
		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
		public Vector2 texelSize { get { return new Vector2(1f / width, 1f / height); } }
		/// <summary>
		/// Gives IntPtr.Zero in this stub, unlike Unity, which returns the texture's handle in the
		/// graphics API.
		/// </summary>
		public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width; m_height = height; this.format = format;
			m_pixels = new Color[Math.Max(0, width * height)];
		}
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
		internal Texture2D() : this(1, 1) { }

		public TextureFormat format { get; private set; }
		/// <summary>
		/// Always 1 in this stub, even for a texture made with mipmaps, unlike Unity, which counts
		/// every mip level.
		/// </summary>
		public int mipmapCount { get { return 1; } }
		public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(1, 1); t.SetPixel(0, 0, Color.white); return t; } }
		public static Texture2D blackTexture { get { Texture2D t = new Texture2D(1, 1); t.SetPixel(0, 0, Color.black); return t; } }

		public Color GetPixel(int x, int y)
		{
			if (m_pixels.Length == 0) return Color.clear;
			// Coordinates out of range are always clamped here and wrapMode is ignored, unlike
			// Unity, which clamps or repeats them by the wrap mode.
			x = Mathf.Clamp(x, 0, m_width - 1); y = Mathf.Clamp(y, 0, m_height - 1);
			return m_pixels[y * m_width + x];
		}
		/// <summary>
		/// Takes the one nearest pixel with no filtering, unlike Unity, which blends the four
		/// pixels around the point.
		/// </summary>
		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_width), (int)(v * m_height)); }
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_width && y < m_height) m_pixels[y * m_width + x] = color;
		}
		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(Color[] colors) { if (colors != null) Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public Color32[] GetPixels32() { return Array.ConvertAll(m_pixels, c => (Color32)c); }
		public void SetPixels32(Color32[] colors) { SetPixels(Array.ConvertAll(colors, c => (Color)c)); }
		/// <summary>
		/// Uploads nothing in this stub, unlike Unity, which copies the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height)
		{
			m_width = width; m_height = height; m_pixels = new Color[Math.Max(0, width * height)];
			return true;
		}
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
		/// <summary>
		/// Does nothing here, so format stays as it was, unlike Unity, which switches the texture
		/// to a compressed format.
		/// </summary>
		public void Compress(bool highQuality) { }
		// Image decoding is not part of the stand-in: the texture keeps its size and reports success.
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }
		public void LoadRawTextureData(byte[] data) { }
		/// <summary>
		/// Returns an empty array here, unlike Unity, which returns the encoded image bytes.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
		public byte[] EncodeToJPG() { return new byte[0]; }
		public byte[] EncodeToJPG(int quality) { return new byte[0]; }
		/// <summary>
		/// Leaves the pixels untouched here, unlike Unity, which copies them from the active render
		/// target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
		public int depth { get; set; }
		public static RenderTexture active { get; set; }
		/// <summary>
		/// Create and IsCreated always give true here, even before Create or after Release, unlike
		/// Unity, where IsCreated is false until the texture is created.
		/// </summary>
		public bool Create() { return true; }
		public void Release() { }
		public bool IsCreated() { return true; }
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; } = new Texture2D();
		public Rect rect { get; private set; }
		public Bounds bounds { get; private set; }
		/// <summary>
		/// The pivot and pixels-per-unit are ignored and bounds keeps its default, unlike Unity,
		/// which derives the sprite's bounds from rect, pivot and pixels per unit.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
	}

	public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public int samples { get; internal set; }
		public int channels { get; internal set; } = 1;
		public int frequency { get; internal set; } = 44100;
		public bool isReadyToPlay { get { return true; } }
		public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }
		/// <summary>
		/// Leaves the buffer untouched and still returns true, unlike Unity, which fills it with
		/// the clip's samples.
		/// </summary>
		public bool GetData(float[] data, int offsetSamples) { return true; }
		public bool SetData(float[] data, int offsetSamples) { return true; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Never returns null in this stub, even for a name no shader has, unlike Unity, which
		/// returns null then.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		/// <summary>
		/// Uses the string's hash code, so two names can share an ID, unlike Unity, which gives
		/// each name its own.
		/// </summary>
		public static int PropertyToID(string name) { return name.GetHashCode(); }
		public bool isSupported { get { return true; } }
		public int renderQueue { get; set; } = 2000;
		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalColor(string name, Color value) { }
		public static void SetGlobalTexture(string name, Texture value) { }
	}

	// Keeps the values set on it, so what a script sets it can read back.
	public class Material : Object
	{
		readonly System.Collections.Generic.Dictionary<string, object> m_values = new System.Collections.Generic.Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			if (source == null) return;
			shader = source.shader;
			foreach (var kv in source.m_values) m_values[kv.Key] = kv.Value;
			name = source.name;
		}
		public Material(string contents) { }
		internal Material() { shader = new Shader(); }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public string[] shaderKeywords { get; set; } = new string[0];
		public int passCount { get { return 1; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		T Get<T>(string key, T fallback) { object v; return m_values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
		/// <summary>
		/// Always true here, unlike Unity, which returns false for a property the shader lacks.
		/// </summary>
		public bool HasProperty(string propertyName) { return true; }
		public void SetColor(string propertyName, Color color) { m_values[propertyName] = color; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetFloat(string propertyName, float value) { m_values[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetInt(string propertyName, int value) { m_values[propertyName] = (float)value; }
		public int GetInt(string propertyName) { return (int)Get(propertyName, 0f); }
		public void SetVector(string propertyName, Vector4 vector) { m_values[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
		public void SetTexture(string propertyName, Texture texture) { m_values[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_values[propertyName + "_ST_offset"] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST_offset", Vector2.zero); }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_values[propertyName + "_ST_scale"] = scale; }
		public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_ST_scale", Vector2.one); }
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { m_values[propertyName] = matrix; }
		/// <summary>
		/// Keywords are not tracked in this stub: shaderKeywords does not change and
		/// IsKeywordEnabled is always false, unlike Unity.
		/// </summary>
		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }
		public bool IsKeywordEnabled(string keyword) { return false; }
		public void CopyPropertiesFromMaterial(Material mat) { if (mat != null) foreach (var kv in mat.m_values) m_values[kv.Key] = kv.Value; }
		public bool SetPass(int pass) { return true; }
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; } = new Material();
		public int fontSize { get { return 16; } }
		public int lineHeight { get { return 16; } }
		public bool dynamic { get { return true; } }
		/// <summary>
		/// True for any character here, unlike Unity, which returns false for one the font lacks.
		/// </summary>
		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname); }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }
		public int vertexCount { get { return vertices.Length; } }
		public int subMeshCount { get; set; } = 1;
		/// <summary>
		/// Leaves tangents, uv2 and colors32 in place, unlike Unity, which clears all vertex data.
		/// </summary>
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		public void Clear(bool keepVertexLayout) { Clear(); }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which computes normals from the triangles.
		/// </summary>
		public void RecalculateNormals() { }
		public void MarkDynamic() { }
		public void Optimize() { }
	}

	// A text or binary file under Resources/.
	public class TextAsset : Object
	{
		byte[] m_bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }
		public string text
		{
			get
			{
				int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
			}
		}
		public byte[] bytes { get { return m_bytes; } }
		public override string ToString() { return text; }
	}
}
