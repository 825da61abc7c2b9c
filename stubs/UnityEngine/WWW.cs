// Stand-in for Unity's WWW, WWWForm and AssetBundle (no Unity runs here): http(s) through one shared HttpClient, file:// from disk;
// an asset bundle is a ZIP file whose entries are the named assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Mimics Unity's WWW, WWWForm and AssetBundle; the notes below mark where it does less or
	/// other than Unity, such as reporting no partial progress, decoding no audio and finishing
	/// asset-bundle requests before returning them.
	/// </summary>
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<string> m_FileNames = new List<string>();
		readonly List<string> m_Types = new List<string>();
		bool m_ContainsFiles;
		public WWWForm() { }
		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? ""))); m_FileNames.Add(null); m_Types.Add("text/plain; charset=\"utf-8\""); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) {
			m_ContainsFiles = true;
			m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0]));
			m_FileNames.Add(fileName ?? (fieldName + ".dat"));
			m_Types.Add(mimeType ?? "application/octet-stream");
		}
		const string Boundary = "standin-form-boundary-7MA4YWxkTrZu0gW";
		public Dictionary<string, string> headers {
			get {
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_ContainsFiles ? "multipart/form-data; boundary=\"" + Boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}
		public byte[] data {
			get {
				if (!m_ContainsFiles) {
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < m_Fields.Count; i++) {
						if (i > 0) sb.Append('&');
						sb.Append(WWW.EscapeURL(m_Fields[i].Key)).Append('=').Append(WWW.EscapeURL(Encoding.UTF8.GetString(m_Fields[i].Value)));
					}
					return Encoding.UTF8.GetBytes(sb.ToString());
				}
				MemoryStream ms = new MemoryStream();
				for (int i = 0; i < m_Fields.Count; i++) {
					StringBuilder h = new StringBuilder();
					h.Append("--").Append(Boundary).Append("\r\n");
					h.Append("Content-Disposition: form-data; name=\"").Append(m_Fields[i].Key).Append('"');
					if (m_FileNames[i] != null) h.Append("; filename=\"").Append(m_FileNames[i]).Append('"');
					h.Append("\r\nContent-Type: ").Append(m_Types[i]).Append("\r\n\r\n");
					byte[] hb = Encoding.UTF8.GetBytes(h.ToString());
					ms.Write(hb, 0, hb.Length);
					ms.Write(m_Fields[i].Value, 0, m_Fields[i].Value.Length);
					ms.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + Boundary + "--\r\n");
				ms.Write(end, 0, end.Length);
				return ms.ToArray();
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(100) };
		readonly string m_Url;
		readonly Task m_Task;
		volatile bool m_Done;
		string m_Error;
		byte[] m_Bytes = new byte[0];
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		AssetBundle m_Bundle;
		bool m_Disposed;

		public WWW(string url) : this(url, null, null, false) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers, true) { }
		public WWW(string url, byte[] postData) : this(url, postData, null, true) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, true) { }
		WWW(string url, byte[] postData, Dictionary<string, string> headers, bool post) {
			m_Url = url;
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				ReadFile(url);
				m_Done = true;
				m_Task = Task.CompletedTask;
				return;
			}
			m_Task = Send(url, post ? (postData ?? new byte[0]) : null, headers);
			lock (EngineCore.s_Network) EngineCore.s_Network.Add(m_Task);
		}
		void ReadFile(string url) {
			string path;
			try { path = new Uri(url).LocalPath; } catch (Exception) { path = url.Substring(7); }
			try { m_Bytes = File.ReadAllBytes(path); }
			catch (Exception e) { m_Error = "Couldn't open file " + path + ": " + e.Message; }
		}
		async Task Send(string url, byte[] body, Dictionary<string, string> headers) {
			try {
				HttpRequestMessage req = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url);
				string contentType = "application/x-www-form-urlencoded";
				if (body != null) req.Content = new ByteArrayContent(body);
				if (headers != null) {
					foreach (KeyValuePair<string, string> h in headers) {
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = h.Value; continue; }
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				if (req.Content != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				using (HttpResponseMessage resp = await s_Client.SendAsync(req).ConfigureAwait(false)) {
					byte[] b = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					Dictionary<string, string> rh = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					rh["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					m_ResponseHeaders = rh;
					m_Bytes = b;
					if ((int)resp.StatusCode >= 400) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e) {
				Exception inner = e;
				while (inner.InnerException != null) inner = inner.InnerException;
				m_Error = e is TaskCanceledException ? "Request timeout" : inner.Message;
			}
			finally { m_Done = true; }
		}

		public override bool keepWaiting { get { return !m_Done; } }
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// progress and uploadProgress jump from 0 to 1 when the request ends, unlike Unity, which
		/// reports partial progress while transferring.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public float uploadProgress { get { return m_Done ? 1f : 0f; } }
		public int bytesDownloaded { get { return m_Done ? m_Bytes.Length : 0; } }
		public string url { get { return m_Url; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text {
			get {
				if (!m_Done) return "";
				byte[] b = m_Bytes;
				if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
				return Encoding.UTF8.GetString(b);
			}
		}
		public Dictionary<string, string> responseHeaders { get { return m_Done ? m_ResponseHeaders : new Dictionary<string, string>(); } }
		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); t.name = Path.GetFileNameWithoutExtension(m_Url ?? ""); return t; } }
		/// <summary>
		/// This gives the same readable texture as texture, unlike Unity, whose non-readable
		/// texture cannot be read back from script.
		/// </summary>
		public Texture2D textureNonReadable { get { return texture; } }
		public void LoadImageIntoTexture(Texture2D tex) { if ((object)tex != null) tex.LoadImage(bytes); }
		public AudioClip audioClip { get { return GetAudioClip(); } }
		/// <summary>
		/// The clip is blank and the downloaded bytes are never decoded, unlike Unity, which builds
		/// the clip from the audio data; the overloads below ignore their arguments.
		/// </summary>
		public AudioClip GetAudioClip() { return AudioClip.Blank(Path.GetFileNameWithoutExtension(m_Url ?? ""), 1f); }
		public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(); }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(); }
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return GetAudioClip(); }
		public AssetBundle assetBundle {
			get {
				if (!m_Done || m_Error != null) return null;
				if ((object)m_Bundle == null) m_Bundle = AssetBundle.LoadFromMemory(m_Bytes);
				return m_Bundle;
			}
		}
		public ThreadPriority threadPriority { get; set; }
		/// <summary>
		/// Only a flag is set and the request keeps running, unlike Unity, where disposing aborts
		/// the download.
		/// </summary>
		public void Dispose() { m_Disposed = true; }
		/// <summary>
		/// version, crc and hash are ignored and nothing is cached, so each call downloads again,
		/// unlike Unity's cached download.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }
		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		/// <summary>
		/// The encoding argument is ignored and UTF-8 is always used, unlike Unity, which escapes
		/// with the given encoding.
		/// </summary>
		public static string EscapeURL(string s, Encoding e) { return s == null ? null : WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return s == null ? null : WebUtility.UrlDecode(s); }
		public static string UnEscapeURL(string s, Encoding e) { return UnEscapeURL(s); }
	}

	public struct Hash128
	{
		readonly string m_S;
		public Hash128(uint a, uint b, uint c, uint d) { m_S = a.ToString("x8") + b.ToString("x8") + c.ToString("x8") + d.ToString("x8"); }
		/// <summary>
		/// Parse ignores its string, unlike Unity, which reads the hex digits into the hash.
		/// </summary>
		public static Hash128 Parse(string s) { Hash128 h = new Hash128(0, 0, 0, 0); return h; }
		public bool isValid { get { return m_S != null; } }
		public override string ToString() { return m_S ?? "00000000000000000000000000000000"; }
	}

	public class AssetBundleCreateRequest : AsyncOperation { internal AssetBundle m_Bundle; public AssetBundle assetBundle { get { return m_Bundle; } } }
	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_Asset; internal Object[] m_All;
		public Object asset { get { return m_Asset; } }
		public Object[] allAssets { get { return m_All ?? (m_Asset == null ? new Object[0] : new Object[] { m_Asset }); } }
	}

	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
		readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly List<string> m_Names = new List<string>();
		public AssetBundle() { }

		public static AssetBundle LoadFromFile(string path) {
			try { AssetBundle b = LoadFromMemory(File.ReadAllBytes(path)); if ((object)b != null) b.name = Path.GetFileNameWithoutExtension(path); return b; }
			catch (Exception e) { Debug.LogError("Unable to open archive file: " + path + " (" + e.Message + ")"); return null; }
		}
		/// <summary>
		/// crc and offset are ignored, unlike Unity, which checks the CRC and starts reading at the
		/// offset.
		/// </summary>
		public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path); }
		public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) { return LoadFromFile(path); }
		/// <summary>
		/// The bundle loads synchronously and the request is already finished when returned, unlike
		/// Unity's background load; the other Async loaders here behave the same.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { AssetBundleCreateRequest r = new AssetBundleCreateRequest(); r.m_Bundle = LoadFromFile(path); r.Finish(); return r; }
		public static AssetBundle LoadFromMemory(byte[] binary) {
			if (binary == null) return null;
			try {
				AssetBundle b = new AssetBundle();
				using (ZipArchive z = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read)) {
					foreach (ZipArchiveEntry e in z.Entries) {
						if (e.FullName.EndsWith("/")) continue;
						MemoryStream ms = new MemoryStream();
						using (Stream s = e.Open()) s.CopyTo(ms);
						string n = e.FullName.Replace('\\', '/');
						b.m_Entries[n] = ms.ToArray();
						b.m_Names.Add(n);
					}
				}
				s_Loaded.Add(b);
				return b;
			}
			catch (Exception e) { Debug.LogError("Failed to decompress data for the AssetBundle (" + e.Message + ")"); return null; }
		}
		public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return LoadFromMemory(binary); }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { AssetBundleCreateRequest r = new AssetBundleCreateRequest(); r.m_Bundle = LoadFromMemory(binary); r.Finish(); return r; }
		public static AssetBundle[] GetAllLoadedAssetBundles() { s_Loaded.RemoveAll(b => b.m_Destroyed); return s_Loaded.ToArray(); }
		public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (AssetBundle b in s_Loaded.ToArray()) b.Unload(unloadAllObjects); }

		public bool isStreamedSceneAssetBundle { get { return false; } }
		[Obsolete] public Object mainAsset { get { return m_Names.Count > 0 ? LoadAsset(m_Names[0]) : null; } }

		string Match(string name) {
			if (name == null) return null;
			string want = name.Replace('\\', '/');
			string wantFile = Path.GetFileName(want), wantStem = Path.GetFileNameWithoutExtension(want);
			foreach (string n in m_Names) if (string.Equals(n, want, StringComparison.OrdinalIgnoreCase)) return n;
			foreach (string n in m_Names) if (string.Equals(Path.GetFileName(n), wantFile, StringComparison.OrdinalIgnoreCase)) return n;
			foreach (string n in m_Names) if (string.Equals(Path.GetFileNameWithoutExtension(n), wantStem, StringComparison.OrdinalIgnoreCase) && string.Equals(Path.GetFileNameWithoutExtension(n), wantFile, StringComparison.OrdinalIgnoreCase)) return n;
			foreach (string n in m_Names) if (string.Equals(Path.GetFileNameWithoutExtension(n), wantStem, StringComparison.OrdinalIgnoreCase)) return n;
			return null;
		}
		static readonly string[] s_Images = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };
		static readonly string[] s_Audio = { ".mp3", ".wav", ".ogg", ".aif", ".aiff" };
		Object Make(string entry, Type type) {
			byte[] b = m_Entries[entry];
			string ext = Path.GetExtension(entry).ToLowerInvariant();
			string stem = Path.GetFileNameWithoutExtension(entry);
			bool image = Array.IndexOf(s_Images, ext) >= 0, audio = Array.IndexOf(s_Audio, ext) >= 0;
			if (type == typeof(TextAsset) || (!image && !audio && (type == typeof(Object) || type == null))) return TextAsset.FromBytes(stem, b);
			if (type == typeof(Sprite)) {
				Texture2D t = new Texture2D(2, 2); t.LoadImage(b); t.name = stem;
				Sprite s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f)); s.name = stem; return s;
			}
			if (type == typeof(Texture2D) || type == typeof(Texture) || (image && type == typeof(Object))) { Texture2D t = new Texture2D(2, 2); t.LoadImage(b); t.name = stem; return t; }
			if (type == typeof(AudioClip) || (audio && type == typeof(Object))) return AudioClip.Blank(stem, 1f);
			if (type == typeof(GameObject)) { Object p = Engine.FindPrefab(stem); return (object)p != null ? p : PrefabFromJson(stem, b); }
			if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Component).IsAssignableFrom(type)) {
				try {
					Object o = (Object)Activator.CreateInstance(type, true); o.name = stem;
					// a ScriptableObject asset (.asset) is its serialized fields as JSON
					if (o is ScriptableObject && b.Length > 0) JsonUtility.FromJsonOverwrite(System.Text.Encoding.UTF8.GetString(b), o);
					return o;
				} catch (Exception) { return null; }
			}
			return null;
		}
		// A prefab the start did not register is its components as JSON: {"Namespace.Component": {"field": value, ...}, ...};
		// a field of an Object type names another asset of this bundle. It stays out of any scene, as a loaded prefab does.
		GameObject PrefabFromJson(string stem, byte[] b) {
			Newtonsoft.Json.Linq.JObject json;
			try { json = Newtonsoft.Json.Linq.JObject.Parse(Encoding.UTF8.GetString(b)); } catch (Exception) { return null; }
			GameObject root = null;
			SceneKind old = EngineCore.CreationKind;
			EngineCore.CreationKind = SceneKind.Prefab;
			try {
				EngineCore.RunDeferred(delegate {
					root = new GameObject(stem);
					foreach (Newtonsoft.Json.Linq.JProperty c in json.Properties()) {
						Type t = null;
						foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies()) if ((t = a.GetType(c.Name)) != null) break;
						if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogError("AssetBundle: no component type " + c.Name + " for " + stem); continue; }
						Component comp = root.AddComponent(t);
						foreach (Newtonsoft.Json.Linq.JProperty f in ((Newtonsoft.Json.Linq.JObject)c.Value).Properties()) {
							System.Reflection.FieldInfo fi = null;
							for (Type bt = t; bt != null && fi == null; bt = bt.BaseType) fi = bt.GetField(f.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
							if (fi == null) continue;
							fi.SetValue(comp, typeof(Object).IsAssignableFrom(fi.FieldType) ? LoadAsset((string)f.Value, fi.FieldType) : f.Value.ToObject(fi.FieldType));
						}
					}
				}, true, false);
			}
			finally { EngineCore.CreationKind = old; }
			return root;
		}
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type) {
			string e = Match(name);
			if (e == null) return null;
			return Make(e, type ?? typeof(Object));
		}
		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { AssetBundleRequest r = new AssetBundleRequest(); r.m_Asset = LoadAsset(name, type); r.Finish(); return r; }
		public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
		public T[] LoadAllAssets<T>() where T : Object { List<T> r = new List<T>(); foreach (Object o in LoadAllAssets(typeof(T))) if (o is T) r.Add((T)o); return r.ToArray(); }
		public Object[] LoadAllAssets(Type type) { List<Object> r = new List<Object>(); foreach (string n in m_Names) { Object o = Make(n, type); if ((object)o != null) r.Add(o); } return r.ToArray(); }
		public AssetBundleRequest LoadAllAssetsAsync() { AssetBundleRequest r = new AssetBundleRequest(); r.m_All = LoadAllAssets(); r.Finish(); return r; }
		/// <summary>
		/// Only the main asset comes back, unlike Unity, which also returns its sub-assets, such as
		/// the sprites inside a texture.
		/// </summary>
		public Object[] LoadAssetWithSubAssets(string name) { Object o = LoadAsset(name); return (object)o == null ? new Object[0] : new Object[] { o }; }
		public T[] LoadAssetWithSubAssets<T>(string name) where T : Object { T o = LoadAsset<T>(name); return (object)o == null ? new T[0] : new T[] { o }; }
		public string[] GetAllAssetNames() { List<string> r = new List<string>(); foreach (string n in m_Names) r.Add(n.ToLowerInvariant()); return r.ToArray(); }
		public string[] GetAllScenePaths() { return new string[0]; }
		public bool Contains(string name) { return Match(name) != null; }
		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; s_Loaded.Remove(this); }
	}
}
