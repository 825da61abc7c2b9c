// Stand-in for Unity's Debug, Time, Application, Screen, SystemInfo, Caching, PlayerPrefs and JsonUtility (no Unity runs here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		/// <summary>
		/// isDebugBuild is always true in this stub, while Unity gives true only in the editor and
		/// in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static bool developerConsoleVisible { get; set; }
		static string S(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { EngineCore.Log(S(message)); Application.Raise(S(message), LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { EngineCore.Log("[warning] " + S(message)); Application.Raise(S(message), LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { EngineCore.Log("[error] " + S(message)); Application.Raise(S(message), LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) {
			EngineCore.Log("[error] " + (exception == null ? "null exception" : exception.ToString()));
			if (exception != null) Application.Raise(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		/// <summary>
		/// Unity logs assertions as LogType.Assert, but here LogAssertion and each Assert overload
		/// go through LogError, so log callbacks receive LogType.Error.
		/// </summary>
		public static void LogAssertion(object message) { LogError(message); }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + S(message)); }
		public static void Assert(bool condition, string message) { if (!condition) LogError("Assertion failed: " + message); }
		public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) LogError("Assertion failed: " + string.Format(format, args)); }
		/// <summary>
		/// Each DrawLine and DrawRay overload, Break and ClearDeveloperConsole has an empty body
		/// here, where Unity would draw in the Scene view, pause the editor or clear the console.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
		public static void ClearDeveloperConsole() { }
	}

	public static class Time
	{
		public static float time { get { return (float)EngineCore.GameTime; } }
		public static float timeSinceLevelLoad { get { return (float)(EngineCore.GameTime - EngineCore.LevelLoadTime); } }
		public static float deltaTime { get { return EngineCore.DeltaTime; } }
		/// <summary>
		/// smoothDeltaTime gives the raw deltaTime with no smoothing, and fixedTime gives the
		/// current game time rather than the start of the last fixed step.
		/// </summary>
		public static float smoothDeltaTime { get { return EngineCore.DeltaTime; } }
		public static float unscaledDeltaTime { get { return EngineCore.UnscaledDeltaTime; } }
		public static float unscaledTime { get { return (float)EngineCore.UnscaledTime; } }
		public static float realtimeSinceStartup { get { return (float)EngineCore.RealTime; } }
		public static float fixedTime { get { return (float)EngineCore.GameTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedUnscaledDeltaTime { get { return 0.02f; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get { return EngineCore.TimeScale; } set { EngineCore.TimeScale = Math.Max(0f, value); } }
		public static int frameCount { get { return (int)EngineCore.FrameCount; } }
		public static int captureFramerate { get; set; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		static string s_DataFolder;
		internal static void SetDataFolder(string path) { s_DataFolder = path; }
		static string DataFolder {
			get {
				if (s_DataFolder == null) {
					string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					s_DataFolder = string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "game-data") : env;
				}
				return s_DataFolder;
			}
		}
		static string Sub(string n) { string p = Path.Combine(DataFolder, n); Directory.CreateDirectory(p); return p; }
		public static string persistentDataPath { get { return Sub("persistent"); } }
		public static string temporaryCachePath { get { return Sub("cache"); } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		/// <summary>
		/// platform is always Android and isMobilePlatform always true, whatever machine runs the
		/// code.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isFocused { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0.0";
		public static string unityVersion { get { return "5.6.0f3"; } }
		public static string productName { get; set; } = "Game";
		public static string companyName { get; set; } = "Company";
		public static string identifier { get; set; } = "com.company.game";
		public static string bundleIdentifier { get { return identifier; } }
		public static string absoluteURL { get { return ""; } }
		public static int loadedLevel { get { return EngineCore.ActiveScene.buildIndex; } }
		public static string loadedLevelName { get { return EngineCore.ActiveScene.name; } }
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		/// <summary>
		/// internetReachability and systemLanguage can be set here, while in Unity both are
		/// read-only and report the device.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		/// <summary>
		/// Unity sends OnApplicationQuit and ends the player; here Quit only sets a flag and calls
		/// OnApplicationQuit on awoken, undestroyed MonoBehaviours, and any later call returns at
		/// once.
		/// </summary>
		public static void Quit() {
			if (EngineCore.QuitRequested) return;
			EngineCore.QuitRequested = true;
			EngineCore.Log("[engine] Application.Quit()");
			foreach (Behaviour b in EngineCore.s_Behaviours.ToArray())
				if (!b.m_Destroyed && b is MonoBehaviour && b.m_Awoken) EngineCore.CallMessage(b, "OnApplicationQuit");
		}
		/// <summary>
		/// The exit code is ignored here, while Unity returns it from the terminated player
		/// process.
		/// </summary>
		public static void Quit(int exitCode) { Quit(); }
		public static void OpenURL(string url) { EngineCore.Log("[engine] OpenURL " + url); }
		[Obsolete] public static void CaptureScreenshot(string filename) { ScreenCapture.CaptureScreenshot(filename); }
		[Obsolete] public static void CaptureScreenshot(string filename, int superSize) { CaptureScreenshot(filename); }
		[Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		[Obsolete] public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		static bool s_InLogEvent;
		internal static void Raise(string condition, LogType type, string stack = "") {
			if (s_InLogEvent) return;
			s_InLogEvent = true;
			try {
				if (logMessageReceived != null) logMessageReceived(condition, stack, type);
				if (logMessageReceivedThreaded != null) logMessageReceivedThreaded(condition, stack, type);
			}
			catch (Exception) { }
			finally { s_InLogEvent = false; }
		}
		/// <summary>
		/// The body is empty, so a handler given to RegisterLogCallback is never called, while
		/// Unity's obsolete method registers it for log messages.
		/// </summary>
		[Obsolete] public static void RegisterLogCallback(LogCallback handler) { }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public struct Resolution { public int width; public int height; public int refreshRate; }

	public static class Screen
	{
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		public static float dpi { get { return 420f; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool fullScreen { get; set; } = true;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static Resolution currentResolution { get { Resolution r = new Resolution(); r.width = width; r.height = height; r.refreshRate = 60; return r; } }
		public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
		public static string deviceModel { get { return "StandIn Phone"; } }
		public static string deviceName { get { return "standin"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return "Android OS 7.0 / API-24"; } }
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string graphicsDeviceName { get { return "StandIn GPU"; } }
		public static bool supportsVibration { get { return false; } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool enabled { get; set; } = true;
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
		public static long spaceOccupied { get { return 0; } }
		/// <summary>
		/// ClearCache and CleanCache report success without removing anything, and IsVersionCached
		/// is always false.
		/// </summary>
		public static bool ClearCache() { return true; }
		public static bool CleanCache() { return true; }
		public static bool IsVersionCached(string url, int version) { return false; }
	}

	public static class ScreenCapture
	{
		// writes the (blank) screen as a PNG file; a relative name goes under persistentDataPath, as on a phone
		public static void CaptureScreenshot(string filename) {
			EngineCore.Log("[engine] CaptureScreenshot " + filename);
			string path = System.IO.Path.IsPathRooted(filename) ? filename : System.IO.Path.Combine(Application.persistentDataPath, filename);
			string dir = System.IO.Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) System.IO.Directory.CreateDirectory(dir);
			System.IO.File.WriteAllBytes(path, CaptureScreenshotAsTexture().EncodeToPNG());
		}
		public static void CaptureScreenshot(string filename, int superSize) { CaptureScreenshot(filename); }
		/// <summary>
		/// The texture is new and blank at screen size, and superSize is ignored, where Unity
		/// captures the rendered frame.
		/// </summary>
		public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		public static int pixelLightCount { get; set; } = 1;
		public static int masterTextureLimit { get; set; }
		public static string[] names { get { return new string[] { "Low", "Medium", "High" }; } }
		static int s_Level = 2;
		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index) { s_Level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
	}

	public static class Handheld
	{
		/// <summary>
		/// Vibrate and the other Handheld methods do nothing here, while Unity vibrates the device,
		/// plays the movie or drives the activity indicator.
		/// </summary>
		public static void Vibrate() { }
		public static void PlayFullScreenMovie(string path) { }
		public static void SetActivityIndicatorStyle(int style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	// Kept in memory; Save() writes PlayerPrefs.json under Application.persistentDataPath (so does the player at its end: the `quit`
	// command, the end of input or Application.Quit), read at start and at Engine.Reset().
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static Dictionary<string, object> Values { get { if (s_Values == null) Reload(); return s_Values; } }
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		internal static void Reload() {
			s_Values = new Dictionary<string, object>();
			try {
				string p = FilePath;
				if (!File.Exists(p)) return;
				JObject o = JObject.Parse(File.ReadAllText(p));
				foreach (KeyValuePair<string, JToken> kv in o) {
					switch (kv.Value.Type) {
						case JTokenType.Integer: s_Values[kv.Key] = (int)(long)kv.Value; break;
						case JTokenType.Float: s_Values[kv.Key] = (float)(double)kv.Value; break;
						default: s_Values[kv.Key] = (string)kv.Value; break;
					}
				}
			}
			catch (Exception e) { Debug.LogWarning("[engine] PlayerPrefs could not be read: " + e.Message); }
		}
		public static void Save() {
			JObject o = new JObject();
			foreach (KeyValuePair<string, object> kv in Values) {
				if (kv.Value is int) o[kv.Key] = (int)kv.Value;
				else if (kv.Value is float) o[kv.Key] = new JValue((double)(float)kv.Value);
				else o[kv.Key] = (string)kv.Value;
			}
			File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
		}
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
	}

	public static class JsonUtility
	{
		class UnityFieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType) {
				List<MemberInfo> r = new List<MemberInfo>();
				foreach (FieldInfo f in Serial.Fields(objectType)) r.Add(f);
				return r;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms) {
				JsonProperty p = base.CreateProperty(member, ms);
				p.Readable = true; p.Writable = true;
				return p;
			}
		}
		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings {
			ContractResolver = new UnityFieldsResolver(),
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint) { if (obj == null) return ""; return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings); }
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, s_Settings); }
		public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, s_Settings); }
		public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings); }
	}
}
