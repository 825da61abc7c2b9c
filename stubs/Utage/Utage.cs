// Stand-in for the Utage visual-novel engine (namespace Utage) (no Unity runs here): the engine that plays a
// scenario sheet row by row (text pages advanced by a tap, custom commands the project registers), its effect
// manager, command base classes, sound manager, asset files and the Live2D-for-Utage helper types the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UtageExtensions
{
	public static class UtageExtensionsMethods
	{
		public static T GetComponentCreateIfMissing<T>(this GameObject go) where T : Component {
			T c = go.GetComponent<T>();
			return c != null ? c : go.AddComponent<T>();
		}
	}
}

namespace Utage
{
	public enum AdvColumnName { Command, Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, WaitType, Text, PageCtrl, Voice, WindowType }

	// a row of a scenario sheet: cells by column name
	public class StringGridRow
	{
		readonly Dictionary<string, string> cells;
		public int RowIndex;
		public StringGridRow(Dictionary<string, string> cells, int rowIndex = 0) { this.cells = cells; RowIndex = rowIndex; }
		public string GetCell(string column) { string v; return cells.TryGetValue(column, out v) ? v : string.Empty; }
		public bool IsEmptyCell(string column) { return string.IsNullOrEmpty(GetCell(column)); }

		// a sheet in tab-separated text: the first line names the columns
		public static List<StringGridRow> ParseTsv(string text) {
			List<StringGridRow> rows = new List<StringGridRow>();
			string[] lines = text.Replace("\r", "").Split('\n');
			if (lines.Length == 0) return rows;
			string[] head = lines[0].Split('\t');
			for (int i = 1; i < lines.Length; i++) {
				if (lines[i].Trim().Length == 0) continue;
				string[] c = lines[i].Split('\t');
				Dictionary<string, string> d = new Dictionary<string, string>();
				for (int j = 0; j < head.Length && j < c.Length; j++) d[head[j].Trim()] = c[j];
				rows.Add(new StringGridRow(d, i));
			}
			return rows;
		}
	}

	/// <summary>
	/// AdvSettingDataManager is empty in this stub, so every custom command factory gets an object
	/// with no settings in it, unlike Utage's, which carries the scenario's setting data, such as
	/// the character settings.
	/// </summary>
	public class AdvSettingDataManager { }

	public abstract class AdvCommand
	{
		public StringGridRow RowData { get; private set; }
		protected AdvCommand(StringGridRow row) { RowData = row; }
		public virtual void DoCommand(AdvEngine engine) { }
		public virtual bool Wait(AdvEngine engine) { return false; }

		public T ParseCellOptional<T>(AdvColumnName column, T defaultVal) {
			string s = RowData.GetCell(column.ToString());
			if (string.IsNullOrEmpty(s)) return defaultVal;
			Type t = typeof(T);
			if (t.IsEnum) { T e; return UtageToolKit.TryParaseEnum(s, out e) ? e : defaultVal; }
			return (T)Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}
	}

	// a text row: shows its text as a page and waits for a tap
	public class AdvCommandText : AdvCommand
	{
		public AdvCommandText(StringGridRow row) : base(row) { }
		public override void DoCommand(AdvEngine engine) { engine.Page.SetText(RowData.GetCell("Arg1"), RowData.GetCell("Text")); }
		public override bool Wait(AdvEngine engine) { return engine.Page.IsWaitingInput; }
	}

	public static class UtageToolKit
	{
		public static bool TryParaseEnum<T>(string str, out T val) {
			try { val = (T)Enum.Parse(typeof(T), str, true); return true; }
			catch (Exception) { val = default(T); return false; }
		}
	}

	public class AdvEffectData
	{
		public enum TargetType { Default, Camera, Graphics, MessageWindow, Sprite, SpriteCamera }
		public enum WaitType { Wait, NoWait, Add }
		public string targetName;
		public TargetType targetType;
		public WaitType waitType;
		// an effect is playing from Play until it calls OnComplete (the tween stand-in completes when OnStart ends)
		public bool IsPlaying { get; internal set; }
		public virtual void OnStart(AdvEffectManager manager) { }
		public void OnComplete() { IsPlaying = false; }
	}

	public class AdvEffectDataTween : AdvEffectData { }

	public class AdvEffectManager
	{
		readonly AdvEngine engine;
		public AdvEffectManager(AdvEngine engine) { this.engine = engine; }
		public void Play(AdvEffectData effect) {
			effect.IsPlaying = true;
			effect.OnStart(this);
			effect.IsPlaying = false;
		}
		public bool IsCommandWaiting(AdvEffectData effect) { return effect.waitType == AdvEffectData.WaitType.Wait && effect.IsPlaying; }
		// the target: an object named targetName under the engine (a layer, a character, a sprite)
		public GameObject FindTarget(AdvEffectData effect) {
			if (effect.targetType == AdvEffectData.TargetType.Camera) return Camera.main != null ? Camera.main.gameObject : null;
			Transform t = FindDeep(engine.transform, effect.targetName);
			return t != null ? t.gameObject : GameObject.Find(effect.targetName);
		}
		static Transform FindDeep(Transform root, string name) {
			if (root.name == name) return root;
			foreach (Transform c in root) { Transform f = FindDeep(c, name); if (f != null) return f; }
			return null;
		}
	}

	public class AdvConfig
	{
		public float SkipSpped = 10f;
	}

	public class AdvPage
	{
		public string CharacterLabel { get; private set; }
		public string Text { get; private set; }
		public bool IsWaitingInput { get; private set; }
		public bool IsSendChar { get; private set; }
		public bool IsSkip;
		int sendCount;
		public char CurrenLipiSyncWord { get { return sendCount > 0 && sendCount <= (Text ?? "").Length ? Text[sendCount - 1] : ' '; } }
		public bool CheckSkip() { return IsSkip; }
		internal void SetText(string label, string text) {
			CharacterLabel = label; Text = text; IsWaitingInput = true; IsSendChar = true; sendCount = 0;
		}
		internal void SendChar() { if (IsSendChar && ++sendCount >= (Text ?? "").Length) IsSendChar = false; }
		internal void Next() { IsWaitingInput = false; IsSendChar = false; }
	}

	// the engine: plays a scenario sheet (Resources TextAsset, tab-separated, columns Command, Arg1..Arg6, Text)
	// from its start to its end; a tap advances a text page; commands the project adds come from CustomCommands.
	public class AdvEngine : MonoBehaviour
	{
		public class PageTextChangeEvent : UnityEvent<AdvEngine> { }
		public PageTextChangeEvent OnPageTextChange = new PageTextChangeEvent();
		public static readonly Dictionary<string, Func<StringGridRow, AdvSettingDataManager, AdvCommand>> CustomCommands =
			new Dictionary<string, Func<StringGridRow, AdvSettingDataManager, AdvCommand>>();
		public string ScenarioFolder = "Utage/";

		AdvEffectManager effectManager;
		public AdvEffectManager EffectManager { get { return effectManager ?? (effectManager = new AdvEffectManager(this)); } }
		public AdvPage Page { get; } = new AdvPage();
		public AdvConfig Config { get; } = new AdvConfig();
		readonly AdvSettingDataManager dataManager = new AdvSettingDataManager();
		public string CurrentScenarioLabel { get; private set; }
		public bool IsPlaying { get; private set; }
		public bool IsEndScenario { get; private set; }
		public UnityEvent OnEndScenario = new UnityEvent();

		public void JumpScenario(string label) { JumpScenario(label, 0); }
		void JumpScenario(string label, int fromRow) {
			TextAsset sheet = Resources.Load<TextAsset>(ScenarioFolder + label);
			if (sheet == null) { Debug.LogError("[utage] scenario not found: " + label); return; }
			CurrentScenarioLabel = label;
			IsEndScenario = false;
			StopAllCoroutines();
			StartCoroutine(Play(StringGridRow.ParseTsv(sheet.text), fromRow));
		}

		// クイックセーブ: each text page saves the scenario and the page's row; QuickLoad resumes there
		const string QuickSaveKey = "utage_quicksave";
		string pendingLabel;
		int pendingRow;
		bool started;
		public bool HasPendingLoad { get { return pendingLabel != null; } }
		public bool QuickLoad() {
			string[] save = PlayerPrefs.GetString(QuickSaveKey, string.Empty).Split('\t');
			int row;
			if (save.Length != 2 || !int.TryParse(save[1], out row)) return false;
			Debug.Log("[utage] quick load " + save[0] + " row " + row);
			if (started) JumpScenario(save[0], row);
			else { pendingLabel = save[0]; pendingRow = row; }
			return true;
		}
		void Start() {
			started = true;
			if (pendingLabel != null) { JumpScenario(pendingLabel, pendingRow); pendingLabel = null; }
		}

		public AdvCommand CreateCommand(StringGridRow row) {
			string id = row.GetCell("Command");
			Func<StringGridRow, AdvSettingDataManager, AdvCommand> f;
			if (string.IsNullOrEmpty(id) || id == "Text") return new AdvCommandText(row);
			if (id == "Character" || id == "CharacterOff") return new AdvCommandCharacter(row);
			if (CustomCommands.TryGetValue(id, out f)) return f(row, dataManager);
			Debug.LogWarning("[utage] unknown command " + id);
			return null;
		}

		// キャラクター: the Character sheet (CharacterName, FileName, FileType) names each character's graphic file
		public static readonly Dictionary<string, Func<GameObject, AdvGraphicObject>> GraphicObjectCreators = new Dictionary<string, Func<GameObject, AdvGraphicObject>>();
		readonly Dictionary<string, AdvGraphicObject> characters = new Dictionary<string, AdvGraphicObject>();
		internal void DrawCharacter(string label, float fadeTime) {
			if (characters.ContainsKey(label)) return;
			TextAsset sheet = Resources.Load<TextAsset>(ScenarioFolder + "Character");
			StringGridRow setting = sheet == null ? null : StringGridRow.ParseTsv(sheet.text).Find(r => r.GetCell("CharacterName") == label);
			Func<GameObject, AdvGraphicObject> create;
			if (setting == null || !GraphicObjectCreators.TryGetValue(setting.GetCell("FileType"), out create)) { Debug.LogWarning("[utage] no graphic for character " + label); return; }
			GameObject go = new GameObject(label);
			go.transform.SetParent(transform, false);
			characters[label] = create(go);
			characters[label].Draw(this, label, new GraphicInfoList(new GraphicInfo(new AssetFile(setting.GetCell("FileName")))), fadeTime);
		}
		internal void CharacterOff(string label, float fadeTime) {
			foreach (string l in characters.Keys.Where(k => label.Length == 0 || k == label).ToList()) {
				characters[l].FadeOut(fadeTime);
				characters.Remove(l);
			}
		}

		IEnumerator Play(List<StringGridRow> rows, int fromRow) {
			IsPlaying = true;
			// a load resumes with the characters on screen at that row, as Utage's load restores them
			List<string> shown = new List<string>();
			for (int i = 0; i < fromRow; i++) {
				string id = rows[i].GetCell("Command"), label = rows[i].GetCell("Arg1");
				if (id == "Character" && !shown.Contains(label)) shown.Add(label);
				else if (id == "CharacterOff") shown.RemoveAll(l => label.Length == 0 || l == label);
			}
			foreach (string label in shown) DrawCharacter(label, 0f);
			for (int i = fromRow; i < rows.Count; i++) {
				StringGridRow row = rows[i];
				AdvCommand cmd = CreateCommand(row);
				if (cmd == null) continue;
				cmd.DoCommand(this);
				if (cmd is AdvCommandText) {
					PlayerPrefs.SetString(QuickSaveKey, CurrentScenarioLabel + "\t" + i);
					Debug.Log("[utage] " + Page.CharacterLabel + ": " + Page.Text);
					OnPageTextChange.Invoke(this);
				}
				while (cmd.Wait(this)) yield return null;
			}
			IsPlaying = false;
			IsEndScenario = true;
			Debug.Log("[utage] end of " + CurrentScenarioLabel);
			OnEndScenario.Invoke();
		}

		void Update() {
			// Sends one character per frame whatever the message speed, unlike Utage, where the
			// config's message speed sets how fast a page's text appears.
			Page.SendChar();
			if (Page.IsWaitingInput && (Input.GetMouseButtonDown(0) || Page.IsSkip)) Page.Next();
		}
	}

	// starts the engine on a scenario label when the scene starts (Utage's AdvEngineStarter)
	public class AdvEngineStarter : MonoBehaviour
	{
		public AdvEngine engine;
		public string scenarioLabel;
		public bool isAutomaticPlay = true;
		void Start() {
			if (isAutomaticPlay && !string.IsNullOrEmpty(scenarioLabel) && !engine.HasPendingLoad && engine.CurrentScenarioLabel == null) engine.JumpScenario(scenarioLabel);
		}
	}

	// a drawn graphic (a character of the Character sheet); a file type's object comes from AdvEngine.GraphicObjectCreators
	public class AdvGraphicObject : MonoBehaviour
	{
		public virtual void Draw(AdvEngine engine, string label, GraphicInfoList graphic, float fadeTime) { }
		public virtual void FadeOut(float fadeTime) { Destroy(gameObject, fadeTime); }
	}

	// Character (Arg1 name, Arg6 fade time): draws the character; CharacterOff (Arg1 name or none for all) lets it go
	public class AdvCommandCharacter : AdvCommand
	{
		public AdvCommandCharacter(StringGridRow row) : base(row) { }
		public override void DoCommand(AdvEngine engine) {
			string label = RowData.GetCell("Arg1");
			float fade = ParseCellOptional(AdvColumnName.Arg6, 0.2f);
			if (RowData.GetCell("Command") == "CharacterOff") engine.CharacterOff(label, fade);
			else engine.DrawCharacter(label, fade);
		}
	}

	// a file loaded by Utage: the bytes of Resources TextAsset <FileName without extension>
	public class AssetFile
	{
		public string FileName { get; private set; }
		public byte[] Bytes { get; private set; }
		public string Text { get { return Bytes == null ? null : System.Text.Encoding.UTF8.GetString(Bytes); } }
		public Texture2D Texture { get; private set; }
		public AudioClip Sound { get; private set; }
		public Dictionary<string, AssetFile> SubFiles { get; } = new Dictionary<string, AssetFile>();

		public AssetFile(string fileName) {
			FileName = fileName;
			string path = FilePathUtil.GetPathWithoutExtension(fileName);
			string ext = Path.GetExtension(fileName).ToLowerInvariant();
			if (ext == ".png" || ext == ".jpg") Texture = Resources.Load<Texture2D>(path);
			else if (ext == ".mp3" || ext == ".wav" || ext == ".ogg") Sound = Resources.Load<AudioClip>(path);
			else {
				TextAsset t = Resources.Load<TextAsset>(path);
				if (t == null) t = Resources.Load<TextAsset>(FilePathUtil.GetPathWithoutExtension(path));
				Bytes = t != null ? t.bytes : null;
			}
		}
		public void LoadAndAddSubFile(string path) {
			if (!SubFiles.ContainsKey(path)) SubFiles.Add(path, new AssetFile(path));
		}
	}

	public static class FilePathUtil
	{
		public static string GetDirectoryPath(string path) {
			int i = path.LastIndexOf('/');
			return i < 0 ? string.Empty : path.Substring(0, i + 1);
		}
		public static string Combine(params string[] paths) {
			string r = string.Empty;
			foreach (string p in paths) {
				if (string.IsNullOrEmpty(p)) continue;
				r = r.Length == 0 || r.EndsWith("/") ? r + p : r + "/" + p;
			}
			return r;
		}
		public static string GetPathWithoutExtension(string path) {
			string ext = Path.GetExtension(path);
			return string.IsNullOrEmpty(ext) ? path : path.Substring(0, path.Length - ext.Length);
		}
		// "a.exp.json" -> "a"
		public static string GetFileNameWithoutDoubleExtensiton(string path) {
			string name = Path.GetFileNameWithoutExtension(path);
			return Path.GetFileNameWithoutExtension(name);
		}
	}

	public class GraphicInfo
	{
		public AssetFile File;
		public GraphicInfo(AssetFile file) { File = file; }
	}

	public class GraphicInfoList
	{
		public GraphicInfo Main { get; private set; }
		public GraphicInfoList(GraphicInfo main) { Main = main; }
	}

	public class SoundManager : MonoBehaviour
	{
		static SoundManager instance;
		public static SoundManager GetInstance() {
			if (instance == null) instance = new GameObject("SoundManager").AddComponent<SoundManager>();
			return instance;
		}
		readonly Dictionary<string, AudioSource> voices = new Dictionary<string, AudioSource>();
		AudioSource se;
		string lastVoice;

		public bool IsPlayingVoice(string label) { AudioSource s; return voices.TryGetValue(label, out s) && s != null && s.isPlaying; }
		public float GetVoiceCurrentSamplesVolume() { return lastVoice != null && IsPlayingVoice(lastVoice) ? voices[lastVoice].volume : 0f; }
		public void PlayVoice(string label, AssetFile file) {
			AudioSource s;
			if (!voices.TryGetValue(label, out s) || s == null) voices[label] = s = gameObject.AddComponent<AudioSource>();
			s.clip = file.Sound;
			s.Play();
			lastVoice = label;
		}
		public void PlaySe(AssetFile file) {
			if (se == null) se = gameObject.AddComponent<AudioSource>();
			se.clip = file.Sound;
			se.Play();
		}
	}

	// a fade of a value 0..1 on the engine's time
	public class FadeInOut : MonoBehaviour
	{
		[Serializable] public class FadeEvent : UnityEvent<float> { }
		public FadeEvent OnValueChanged = new FadeEvent();
		public float Alpha { get; private set; } = 1f;
		Coroutine co;

		public void FadeIn(float time) { Fade(0f, 1f, time, false); }
		public void FadeOut(float time, bool autoDestroy) { Fade(Alpha, 0f, time, autoDestroy); }

		void Fade(float from, float to, float time, bool autoDestroy) {
			if (co != null) StopCoroutine(co);
			co = StartCoroutine(CoFade(from, to, time, autoDestroy));
		}
		IEnumerator CoFade(float from, float to, float time, bool autoDestroy) {
			for (float t = 0; t < time; t += Time.deltaTime) {
				Alpha = Mathf.Lerp(from, to, t / time);
				OnValueChanged.Invoke(Alpha);
				yield return null;
			}
			Alpha = to;
			OnValueChanged.Invoke(Alpha);
			if (autoDestroy) Destroy(gameObject);
		}
	}

	public class CustomLipSyncInfo
	{
		public string modelName;
		public string paramId = "PARAM_MOUTH_OPEN_Y";
		public List<string> openChars = new List<string>();
	}

	// リップシンク: the mouth parameter from the voice volume or the text being sent
	public class Live2DModelLipSync
	{
		const string Mouth = "PARAM_MOUTH_OPEN_Y";
		float value;
		public void StopLipSync(live2d.ALive2DModel model) { value = 0; model.setParamFloat(Mouth, 0); }
		public void UpdateVoiceLipSyncParam(live2d.ALive2DModel model, float volume, bool smoothing) {
			value = smoothing ? (value + Mathf.Clamp01(volume)) / 2f : Mathf.Clamp01(volume);
			model.setParamFloat(Mouth, value);
		}
		public void UpdateTextCustomLypSyncParam(live2d.ALive2DModel model, char c, CustomLipSyncInfo info, float speed) {
			model.setParamFloat(info.paramId, info.openChars.Contains(c.ToString()) ? 1f : 0f);
		}
		public void UpdateTextLypSyncParam(live2d.ALive2DModel model, float speed) {
			value = Mathf.Abs(Mathf.Sin(Time.time * speed));
			model.setParamFloat(Mouth, value);
		}
	}

	public enum MotionPlayType { Default, Loop, IdleOnEnd, RandomGroup, NoReplay, Replay }

	public static class MotionPlayTypeUtil
	{
		// 同じモーションを再度再生するか
		public static bool CheckReplayMotion(string current, string next, MotionPlayType type) {
			if (current != next) return true;
			return type == MotionPlayType.Replay;
		}
	}
}
