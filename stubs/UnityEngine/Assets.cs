// Stand-in for Unity's asset types (Sprite, Texture2D, Material, Shader, TextAsset, Font, AudioClip...) and Resources (no Unity runs here).
// Missing art and sound are blank placeholders named after their path; text comes from the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
	public enum SpriteMeshType { FullRect = 0, Tight = 1 }

	public class Texture : Object
	{
		[SerializeField] internal int m_Width = 2;
		[SerializeField] internal int m_Height = 2;
		public Texture() { }
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
		public float mipMapBias { get; set; }
		public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { m_Width = width; m_Height = height; this.format = format; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height, format, mipChain) { }
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public int mipmapCount { get { return 1; } }
		public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.name = "white"; return t; } }
		public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.name = "black"; return t; } }
		// Reads the size from a PNG header when it can; the pixels themselves are not kept.
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		public bool LoadImage(byte[] data, bool markNonReadable) {
			if (data == null) return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G') {
				m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			return true;
		}
		public void LoadRawTextureData(byte[] data) { }
		public byte[] EncodeToPNG() { return new byte[0]; }
		public byte[] EncodeToJPG() { return new byte[0]; }
		public byte[] EncodeToJPG(int quality) { return new byte[0]; }
		public byte[] GetRawTextureData() { return new byte[0]; }
		/// <summary>
		/// Unity samples the stored pixels, but here GetPixel and GetPixelBilinear always give
		/// white, and GetPixels/GetPixels32 give width*height default (transparent black) entries.
		/// </summary>
		public Color GetPixel(int x, int y) { return Color.white; }
		public Color GetPixelBilinear(float u, float v) { return Color.white; }
		public Color[] GetPixels() { return new Color[m_Width * m_Height]; }
		public Color32[] GetPixels32() { return new Color32[m_Width * m_Height]; }
		public void SetPixel(int x, int y, Color c) { }
		public void SetPixels(Color[] colors) { }
		public void SetPixels32(Color32[] colors) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { m_Width = width; m_Height = height; return true; }
		public void Compress(bool highQuality) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
		public void Release() { }
		public RenderTextureFormat format { get; private set; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
	}

	public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, Default = 7 }

	public sealed class Sprite : Object
	{
		[SerializeField] Texture2D m_Texture;
		[SerializeField] Rect m_Rect;
		[SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		[SerializeField] float m_PixelsPerUnit = 100f;
		[SerializeField] Vector4 m_Border;
		public Sprite() { m_Rect = new Rect(0, 0, 2, 2); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			Sprite s = new Sprite();
			s.m_Texture = texture; s.m_Rect = rect; s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height); s.m_PixelsPerUnit = pixelsPerUnit;
			s.name = (object)texture != null ? texture.name : "";
			return s;
		}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border) { Sprite s = Create(texture, rect, pivot, pixelsPerUnit); s.m_Border = border; return s; }
		public Texture2D texture { get { return m_Texture; } }
		public Texture2D associatedAlphaSplitTexture { get { return null; } }
		public Rect rect { get { return m_Rect; } }
		public Rect textureRect { get { return m_Rect; } }
		public Vector2 textureRectOffset { get { return Vector2.zero; } }
		public Vector2 pivot { get { return m_Pivot; } }
		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
		public Vector4 border { get { return m_Border; } }
		public bool packed { get { return false; } }
		public Bounds bounds { get { Vector2 size = m_Rect.size / m_PixelsPerUnit; Vector2 c = (m_Rect.size * 0.5f - m_Pivot) / m_PixelsPerUnit; return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(size.x, size.y, 0.2f)); } }
		/// <summary>
		/// Unity gives the sprite's generated mesh data, while these three properties always return
		/// empty arrays here.
		/// </summary>
		public Vector2[] uv { get { return new Vector2[0]; } }
		public Vector2[] vertices { get { return new Vector2[0]; } }
		public ushort[] triangles { get { return new ushort[0]; } }
	}

	public sealed class Shader : Object
	{
		public Shader() { }
		/// <summary>
		/// Unity returns null for a shader name it cannot find, whereas this stub makes a new
		/// Shader named after any string and never returns null.
		/// </summary>
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
		public static int PropertyToID(string name) { return name.GetHashCode(); }
		public bool isSupported { get { return true; } }
	}

	public class Material : Object
	{
		[SerializeField] Shader m_Shader;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] Texture m_MainTexture;
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Material() { }
		public Material(Shader shader) { m_Shader = shader; name = (object)shader != null ? shader.name : ""; }
		public Material(Material source) { m_Shader = source.m_Shader; m_Color = source.m_Color; m_MainTexture = source.m_MainTexture; foreach (KeyValuePair<string, object> kv in source.m_Props) m_Props[kv.Key] = kv.Value; name = source.name; }
		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public int renderQueue { get; set; } = 2000;
		public string[] shaderKeywords { get; set; } = new string[0];
		public int passCount { get { return 1; } }
		public void SetColor(string n, Color c) { if (n == "_Color") m_Color = c; m_Props[n] = c; }
		/// <summary>
		/// The int-id overloads store under "#" plus the id, apart from the name-keyed entries, so
		/// SetFloat("_X", 1) followed by GetFloat(Shader.PropertyToID("_X")) gives 0 here, unlike
		/// Unity, where both address the same property.
		/// </summary>
		public void SetColor(int id, Color c) { m_Props["#" + id] = c; }
		public Color GetColor(string n) { object v; if (n == "_Color") return m_Color; return m_Props.TryGetValue(n, out v) && v is Color ? (Color)v : Color.clear; }
		public Color GetColor(int id) { object v; return m_Props.TryGetValue("#" + id, out v) && v is Color ? (Color)v : Color.clear; }
		public void SetFloat(string n, float f) { m_Props[n] = f; }
		public void SetFloat(int id, float f) { m_Props["#" + id] = f; }
		public float GetFloat(string n) { object v; return m_Props.TryGetValue(n, out v) && v is float ? (float)v : 0f; }
		public float GetFloat(int id) { object v; return m_Props.TryGetValue("#" + id, out v) && v is float ? (float)v : 0f; }
		public void SetInt(string n, int i) { m_Props[n] = (float)i; }
		public int GetInt(string n) { return (int)GetFloat(n); }
		public void SetVector(string n, Vector4 v) { m_Props[n] = v; }
		public Vector4 GetVector(string n) { object v; return m_Props.TryGetValue(n, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
		public void SetTexture(string n, Texture t) { if (n == "_MainTex") m_MainTexture = t; m_Props[n] = t; }
		public Texture GetTexture(string n) { object v; if (n == "_MainTex") return m_MainTexture; return m_Props.TryGetValue(n, out v) ? v as Texture : null; }
		public void SetTextureOffset(string n, Vector2 o) { }
		public void SetTextureScale(string n, Vector2 s) { }
		/// <summary>
		/// Unity checks the shader for the property, while this stub answers true for every name.
		/// </summary>
		public bool HasProperty(string n) { return true; }
		public void EnableKeyword(string k) { }
		public void DisableKeyword(string k) { }
		public bool IsKeywordEnabled(string k) { return false; }
		/// <summary>
		/// Unity copies all properties, but only the color and main texture are copied here,
		/// leaving floats, vectors, other textures and the shader as they were.
		/// </summary>
		public void CopyPropertiesFromMaterial(Material m) { m_Color = m.m_Color; m_MainTexture = m.m_MainTexture; }
	}

	public class TextAsset : Object
	{
		[SerializeField] byte[] m_Bytes = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal static TextAsset FromBytes(string name, byte[] bytes) { TextAsset t = new TextAsset(); t.m_Bytes = bytes ?? new byte[0]; t.name = name; return t; }
		public string text {
			get {
				byte[] b = m_Bytes;
				if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
				return Encoding.UTF8.GetString(b);
			}
		}
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public int fontSize { get { return 14; } }
		public bool dynamic { get { return true; } }
		public Material material { get; set; }
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname); }
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
		public bool HasCharacter(char c) { return true; }
		public static event Action<Font> textureRebuilt { add { } remove { } }
	}

	public class Mesh : Object
	{
		public Mesh() { }
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Bounds bounds { get; set; }
		public void Clear() { }
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}

	public class PhysicsMaterial2D : Object { public float bounciness { get; set; } public float friction { get; set; } = 0.4f; }

	public static class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
		static string FindFile(string path) {
			string dir = Path.Combine(Root, Path.GetDirectoryName(path.Replace('\\', '/')) ?? "");
			string stem = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir)) if (Path.GetFileNameWithoutExtension(f) == stem) return f;
			string exact = Path.Combine(dir, stem);
			return File.Exists(exact) ? exact : null;
		}
		// Placeholders are kept per (type, path), so loading the same path twice gives the same asset, as in Unity.
		static readonly Dictionary<string, Object> s_Blanks = new Dictionary<string, Object>();
		static Object Blank(Type type, string path) {
			string key = type.FullName + "|" + path.Replace('\\', '/').Trim('/');
			Object o;
			if (s_Blanks.TryGetValue(key, out o) && !o.m_Destroyed) return o;
			o = (Object)Activator.CreateInstance(type, true);
			o.name = Engine.LastSegment(path);
			s_Blanks[key] = o;
			return o;
		}
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		/// <summary>
		/// Unity returns null for a path with no asset, whereas this stub turns any file whose name
		/// without extension matches into a TextAsset when asked for TextAsset or Object, creates
		/// cached blank placeholders for textures, sprites, audio, materials and similar types, and
		/// creates a new ScriptableObject for a concrete ScriptableObject type.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) {
			if (path == null) return null;
			Type t = systemTypeInstance ?? typeof(Object);
			Object prefab = Engine.FindPrefab(path);
			if ((object)prefab != null) {
				if (t.IsInstanceOfType(prefab)) return prefab;
				GameObject g = prefab as GameObject;
				if ((object)g != null && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
			}
			if (t == typeof(TextAsset) || t == typeof(Object)) {
				string f = FindFile(path);
				if (f != null) return TextAsset.FromBytes(Path.GetFileNameWithoutExtension(f), File.ReadAllBytes(f));
			}
			if (t == typeof(Sprite)) {
				string key = "sprite|" + path.Replace('\\', '/').Trim('/');
				Object cached;
				if (s_Blanks.TryGetValue(key, out cached) && !cached.m_Destroyed) return cached;
				Sprite s = Sprite.Create((Texture2D)Blank(typeof(Texture2D), path), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
				s.name = Engine.LastSegment(path);
				s_Blanks[key] = s;
				return s;
			}
			if (t == typeof(Texture) || t == typeof(Texture2D)) return Blank(typeof(Texture2D), path);
			if (t == typeof(AudioClip) || t == typeof(Material) || t == typeof(RuntimeAnimatorController) || t == typeof(Font) || t == typeof(AnimationClip) || t == typeof(Shader) || t == typeof(PhysicsMaterial2D) || t == typeof(Mesh))
				return Blank(t, path);
			if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract) {
				ScriptableObject so = ScriptableObject.CreateInstance(t);
				if ((object)so != null) so.name = Engine.LastSegment(path);
				return so;
			}
			if (t == typeof(GameObject) || t == typeof(Object) || typeof(Component).IsAssignableFrom(t))
				EngineCore.Log("[engine] Resources.Load: nothing registered at '" + path + "' (" + t.Name + ")");
			return null;
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		/// <summary>
		/// Unlike Unity, the load runs synchronously and the request is already finished when it is
		/// returned.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { ResourceRequest r = new ResourceRequest(); r.m_Asset = Load(path, type); r.Finish(); return r; }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { List<T> r = new List<T>(); foreach (Object o in LoadAll(path, typeof(T))) if (o is T) r.Add((T)o); return r.ToArray(); }
		public static Object[] LoadAll(string path, Type type) {
			List<Object> r = new List<Object>();
			string dir = Path.Combine(Root, path ?? "");
			if (Directory.Exists(dir) && (type == typeof(TextAsset) || type == typeof(Object)))
				foreach (string f in Directory.GetFiles(dir)) r.Add(TextAsset.FromBytes(Path.GetFileNameWithoutExtension(f), File.ReadAllBytes(f)));
			else if (File.Exists(dir) || FindFile(path ?? "") != null || type == typeof(Sprite)) { Object o = Load(path, type); if ((object)o != null) r.Add(o); }
			return r.ToArray();
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { List<T> r = new List<T>(); foreach (Object o in EngineCore.FindAll(typeof(T), true)) r.Add((T)o); return r.ToArray(); }
		public static Object[] FindObjectsOfTypeAll(Type type) { return new List<Object>(EngineCore.FindAll(type, true)).ToArray(); }
		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Finish(); return op; }
		/// <summary>
		/// Unity frees the asset, but this stub does nothing, so a cached placeholder stays cached
		/// until it is destroyed.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static T GetBuiltinResource<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
	}
}

namespace UnityEngine
{
	public class AssetBundleManifest : Object
	{
		public AssetBundleManifest() { }
		public string[] GetAllAssetBundles() { return new string[0]; }
		public string[] GetAllAssetBundlesWithVariant() { return new string[0]; }
		public Hash128 GetAssetBundleHash(string assetBundleName) { return new Hash128(0, 0, 0, 0); }
		public string[] GetDirectDependencies(string assetBundleName) { return new string[0]; }
		public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
	}
}
