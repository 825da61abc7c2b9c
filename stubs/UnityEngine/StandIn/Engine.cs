// Host API of the stand-in Unity engine (not Unity's): the test or console host drives frames, scenes, prefabs and input through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
	// The host's handle on the stand-in engine.
	//   Scenes:  RegisterScene(name, builder); LoadScene(name) (immediate); SceneCommand (hook for the player's `scene`).
	//            SceneManager.LoadScene from game code takes effect at the end of the current frame.
	//   Prefabs: Prefab(path, build) makes an out-of-scene tree (never awake, never found, never destroyed by scene loads
	//            or Reset), fills its unset serialized fields, registers it for Resources.Load(path); RegisterPrefab(path, obj).
	//   Build(builder): Awake/OnEnable deferred while builder runs, then unset serialized fields filled, then woken.
	//   Frames:  Frame(), Frames(n), Wait(seconds), RunUntil(condition, maxSeconds). One frame = 1/60 s * Time.timeScale.
	//   Input:   Tap(nameOrPath), Touch(x, y[, seconds held]), Drag(x1, y1, x2, y2) (a press reaches the topmost UI object under it as the
	//            EventSystem sends it: pointer down/up, click, begin drag/drag/end drag; else a 2D collider's pointer down/up; nothing while
	//            the scene's EventSystem is off), Key(name), Type(text) (the focused InputField's text, then its end edit).
	//   Show():  the active tree as text.
	//   Reset(): destroys scene and DontDestroyOnLoad objects, stops tweens/coroutines/invokes, time to 0, reloads PlayerPrefs.
	//   Out / Logged: where Debug.Log goes and an event raised per line.  QuitRequested: Application.Quit was called.
	public static class Engine
	{
		static readonly Dictionary<string, Object> s_Prefabs = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		// --- log ---
		// Where Debug.Log lines go (default: the current Console.Out; set null to go back to it).
		public static TextWriter Out { get { return EngineCore.Out; } set { EngineCore.Out = value; } }
		public static event Action<string> Logged { add { EngineCore.Logged += value; } remove { EngineCore.Logged -= value; } }
		public static bool QuitRequested { get { return EngineCore.QuitRequested; } }

		// --- scenes ---
		public static void RegisterScene(string name, Action builder) {
			EngineCore.s_Builders[name] = builder;
			if (!EngineCore.s_SceneOrder.Contains(name)) EngineCore.s_SceneOrder.Add(name);
		}
		public static void LoadScene(string name) { EngineCore.LoadSceneNow(name, LoadSceneMode.Single); }
		// When set, the player's `scene NAME` command calls this instead of LoadScene.
		public static Action<string> SceneCommand;

		// --- prefabs ---
		// A registered prefab is out of any scene: no lifecycle calls, not found by Find/FindObjectOfType, not destroyed by scene loads or Reset.
		public static void RegisterPrefab(string path, Object prefab) {
			GameObject g = prefab as GameObject;
			if ((object)g == null && prefab is Component) g = ((Component)prefab).gameObject;
			if ((object)g != null) {
				GameObject root = g.transform.root.gameObject;
				if (root.m_Kind != SceneKind.Prefab) { root.m_Kind = SceneKind.Prefab; EngineCore.SyncTree(root); }
			}
			s_Prefabs[Normalize(path)] = prefab;
		}
		// Builds an out-of-scene GameObject tree named after the path's last segment, runs build on it, fills its unset
		// serialized fields as a scene builder's are (no lifecycle calls), and registers it under path for Resources.Load.
		public static GameObject Prefab(string path, Action<GameObject> build) {
			GameObject root = null;
			SceneKind old = EngineCore.CreationKind;
			EngineCore.CreationKind = SceneKind.Prefab;
			try {
				EngineCore.RunDeferred(delegate {
					root = new GameObject(LastSegment(path));
					if (build != null) build(root);
				}, true, false);
			}
			finally { EngineCore.CreationKind = old; }
			Object before;
			if (s_Prefabs.TryGetValue(Normalize(path), out before) && before is GameObject) EngineCore.Forget((GameObject)before);
			s_Prefabs[Normalize(path)] = root;
			return root;
		}
		internal static Object FindPrefab(string path) {
			Object o;
			return s_Prefabs.TryGetValue(Normalize(path), out o) ? o : null;
		}
		static string Normalize(string p) { p = p.Replace('\\', '/').Trim('/'); int dot = p.LastIndexOf('.'); if (dot > p.LastIndexOf('/') && dot > 0) p = p.Substring(0, dot); return p; }
		internal static string LastSegment(string p) { p = p.Replace('\\', '/').TrimEnd('/'); int i = p.LastIndexOf('/'); return i >= 0 ? p.Substring(i + 1) : p; }

		// --- building ---
		// Runs builder with Awake deferred, fills unset serialized fields, then Awake/OnEnable in creation order.
		public static void Build(Action builder) { EngineCore.RunDeferred(builder, true, false); }

		// --- frames ---
		public static void Frame() { EngineCore.Frame(); }
		public static void Frames(int n) { for (int i = 0; i < n && !EngineCore.QuitRequested; i++) EngineCore.Frame(); }
		public static void Wait(float seconds) {
			double end = EngineCore.GameTime + seconds - 1e-6;
			int guard = 0;
			do { EngineCore.Frame(); guard++; } while (EngineCore.GameTime < end && guard < 10000000 && !EngineCore.QuitRequested && EngineCore.TimeScale > 0f);
			if (EngineCore.TimeScale <= 0f) { double uend = EngineCore.UnscaledTime + seconds - 1e-6; while (EngineCore.UnscaledTime < uend) EngineCore.Frame(); }
		}
		public static bool RunUntil(Func<bool> condition, float maxSeconds) {
			if (condition()) return true;
			double end = EngineCore.UnscaledTime + maxSeconds;
			while (EngineCore.UnscaledTime < end - 1e-6) {
				EngineCore.Frame();
				if (condition()) return true;
			}
			return false;
		}

		// --- reset and data ---
		public static void Reset() {
			EngineCore.Reset();
			if (ResetHooks != null) ResetHooks();
			com.adjust.sdk.Adjust.TrackedEvents.Clear();
			global::UtageUguiMainGame.QuickLoadCount = 0;
			Input.ResetState();
			PlayerPrefs.Reload();
		}
		internal static event Action ResetHooks;
		public static void SetDataFolder(string path) { Application.SetDataFolder(path); PlayerPrefs.Reload(); }

		// --- input ---
		public static bool Tap(string nameOrPath) {
			GameObject target = FindActive(nameOrPath);
			if ((object)target == null) { EngineCore.Log("[engine] tap: no active object '" + nameOrPath + "'"); return false; }
			if (EventSystemOff()) { EngineCore.Log("[engine] tap: the EventSystem is off: nothing delivered"); return false; }
			PointerEventData ev = new PointerEventData(EventSystem.current);
			Vector3 sp = ScreenPositionOf(target);
			ev.position = sp; ev.pressPosition = sp; ev.button = PointerEventData.InputButton.Left; ev.pointerId = -1;
			ev.pointerCurrentRaycast = new RaycastResult { gameObject = target };
			ev.pointerPressRaycast = ev.pointerCurrentRaycast;
			ev.pointerEnter = target;
			ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.pointerEnterHandler);
			GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.pointerDownHandler);
			ev.pointerPress = pressed;
			ev.rawPointerPress = target;
			ev.eligibleForClick = true;
			if (IsAlive(target)) ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.pointerUpHandler);
			if (IsAlive(target)) ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.pointerClickHandler);
			if (IsAlive(target)) ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.pointerExitHandler);
			EngineCore.Frame();
			return true;
		}
		static bool IsAlive(GameObject g) { return !g.m_Destroyed && g.activeInHierarchy; }
		// The scene has an EventSystem and none is on (as while a shop's open animation runs): Unity delivers no pointer event then.
		static bool EventSystemOff() {
			bool any = false;
			foreach (GameObject g in EngineCore.LiveSceneObjectsInOrder()) {
				EventSystem es = g.GetComponent<EventSystem>();
				if ((object)es == null) continue;
				if (es.isActiveAndEnabled) return false;
				any = true;
			}
			return any;
		}
		static Vector3 ScreenPositionOf(GameObject g) {
			Camera cam = Camera.main;
			Vector3 p = g.transform.position;
			Canvas canvas = g.GetComponentInParent<Canvas>();
			if ((object)canvas != null) { Vector3 c = canvas.rootCanvas.transform.InverseTransformPoint(p); return new Vector3(c.x + Screen.width / 2f, c.y + Screen.height / 2f, 0f); }
			if ((object)cam != null) return cam.WorldToScreenPoint(p);
			return new Vector3(p.x, p.y, 0f);
		}
		// The active object by name, by path from a root ("A/B/C"), or by path suffix; prefers one that reacts to a click.
		public static GameObject FindActive(string nameOrPath) {
			if (string.IsNullOrEmpty(nameOrPath)) return null;
			bool rooted = nameOrPath.StartsWith("/");
			string[] parts = nameOrPath.Trim('/').Split('/');
			GameObject first = null;
			foreach (GameObject g in EngineCore.LiveSceneObjectsInOrder()) {
				if (!g.activeInHierarchy || !EngineCore.PathMatches(g, parts, rooted)) continue;
				if ((object)first == null) first = g;
				if (ExecuteEvents.GetEventHandler<IPointerClickHandler>(g) != null) return g;
			}
			return first;
		}
		public static void Touch(float x, float y) { Touch(x, y, 0f); }
		// A touch held still for that many seconds before it lifts (0: a tap).
		public static void Touch(float x, float y, float seconds) {
			Input.BeginPress(0, new Vector2(x, y));
			UIPointer ui = UIPointer.Down(x, y);
			GameObject pressed = ui == null ? PointerDown(x, y) : null;
			EngineCore.Frame();
			if (seconds > 0f) { Input.HoldPress(0); Wait(seconds); }
			Input.EndPress(0, new Vector2(x, y));
			if (ui != null) ui.Up(x, y); else PointerUp(pressed, x, y);
			EngineCore.Frame();
			Input.ClearEdges();
		}
		public static void Drag(float x1, float y1, float x2, float y2) {
			const int steps = 10;
			Input.BeginPress(0, new Vector2(x1, y1));
			UIPointer ui = UIPointer.Down(x1, y1);
			GameObject pressed = ui == null ? PointerDown(x1, y1) : null;
			EngineCore.Frame();
			for (int i = 1; i <= steps; i++) {
				float t = i / (float)steps;
				Vector2 p = new Vector2(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t);
				Input.MovePress(0, p);
				if (ui != null) ui.Move(p);
				EngineCore.Frame();
			}
			Input.EndPress(0, new Vector2(x2, y2));
			if (ui != null) ui.Up(x2, y2); else PointerUp(pressed, x2, y2);
			EngineCore.Frame();
			Input.ClearEdges();
		}
		// Typing into the InputField that a tap focused: sets its text (onValueChanged), then closes the keyboard (onEndEdit).
		public static bool Type(string text) {
			EventSystem es = EventSystem.current;
			UnityEngine.UI.InputField field = es == null || (object)es.currentSelectedGameObject == null ? null : es.currentSelectedGameObject.GetComponent<UnityEngine.UI.InputField>();
			if ((object)field == null || !field.isFocused || field.readOnly) { EngineCore.Log("[engine] type: no focused input field"); return false; }
			field.text = text;
			field.DeactivateInputField();
			EngineCore.Frame();
			return true;
		}
		public static void Key(string name) {
			KeyCode k;
			if (!Input.TryParseKey(name, out k)) { EngineCore.Log("[engine] key: unknown key '" + name + "'"); return; }
			Input.PressKey(k);
			EngineCore.Frame();
			Input.ReleaseKey(k);
			EngineCore.Frame();
			Input.ClearEdges();
		}

		// --- show ---
		// The active objects as an indented tree: name, then Text: "...", Image: sprite, Button where present.
		public static string Show() {
			StringBuilder sb = new StringBuilder();
			foreach (GameObject r in EngineCore.s_Roots.ToArray()) {
				if (r.m_Destroyed || r.m_Kind == SceneKind.Prefab || !r.activeInHierarchy) continue;
				if ((r.hideFlags & HideFlags.HideInHierarchy) != 0) continue;
				ShowTree(r.transform, 0, sb, r.m_Kind == SceneKind.DontDestroy);
			}
			return sb.ToString();
		}
		static void ShowTree(Transform t, int depth, StringBuilder sb, bool ddol) {
			GameObject g = t.m_GameObject;
			sb.Append(new string(' ', depth * 2)).Append(g.name);
			if (ddol && depth == 0) sb.Append("  (DontDestroyOnLoad)");
			UnityEngine.UI.Text text = g.GetComponent<UnityEngine.UI.Text>();
			if ((object)text != null && text.enabled) sb.Append("  Text: \"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
			TextMesh tm = g.GetComponent<TextMesh>();
			if ((object)tm != null) sb.Append("  Text: \"").Append((tm.text ?? "").Replace("\n", "\\n")).Append('"');
			UnityEngine.UI.Image img = g.GetComponent<UnityEngine.UI.Image>();
			if ((object)img != null && img.enabled && (object)img.sprite != null) sb.Append("  Image: ").Append(img.sprite.name);
			SpriteRenderer sr = g.GetComponent<SpriteRenderer>();
			if ((object)sr != null && sr.enabled && (object)sr.sprite != null) sb.Append("  Sprite: ").Append(sr.sprite.name);
			UnityEngine.UI.Button b = g.GetComponent<UnityEngine.UI.Button>();
			if ((object)b != null && b.enabled) sb.Append(b.interactable ? "  Button" : "  Button(disabled)");
			sb.Append('\n');
			foreach (Transform c in t.m_Children.ToArray()) if (c.m_GameObject.activeSelf) ShowTree(c, depth + 1, sb, ddol);
		}

		// A press on the UI, as Unity's EventSystem (its touch input module) sends it to the topmost UI object under the
		// point (EventSystem.RaycastUI): enter and pointer down there; potential drag, then begin drag once the press has
		// moved the drag threshold, and drag at each move, to the drag handler; pointer up, click when it did not move,
		// drop, end drag and exit at the release.
		sealed class UIPointer
		{
			readonly PointerEventData ev = new PointerEventData(EventSystem.current);
			static RaycastResult Hit(Vector2 p) {
				List<RaycastResult> r = new List<RaycastResult>();
				EventSystem.RaycastUI(p, r);
				return r.Count > 0 ? r[0] : new RaycastResult();
			}
			public static UIPointer Down(float x, float y) {
				Vector2 p = new Vector2(x, y);
				RaycastResult hit = Hit(p);
				if (!hit.isValid || EventSystemOff()) return null;
				UIPointer u = new UIPointer();
				PointerEventData ev = u.ev;
				GameObject go = hit.gameObject;
				ev.position = p; ev.pressPosition = p; ev.button = PointerEventData.InputButton.Left; ev.pointerId = 0;
				ev.eligibleForClick = true; ev.useDragThreshold = true;
				ev.pointerCurrentRaycast = hit; ev.pointerPressRaycast = hit;
				ev.pointerEnter = go;
				ExecuteEvents.ExecuteHierarchy(go, ev, ExecuteEvents.pointerEnterHandler);
				GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, ev, ExecuteEvents.pointerDownHandler);
				ev.pointerPress = (object)pressed != null ? pressed : ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
				ev.rawPointerPress = go;
				ev.clickTime = Time.unscaledTime;
				ev.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
				if ((object)ev.pointerDrag != null) ExecuteEvents.Execute(ev.pointerDrag, ev, ExecuteEvents.initializePotentialDrag);
				return u;
			}
			public void Move(Vector2 p) {
				ev.delta = p - ev.position; ev.position = p;
				ev.pointerCurrentRaycast = Hit(p);
				if ((object)ev.pointerDrag == null || !IsAlive(ev.pointerDrag)) return;
				int threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 10;
				if (!ev.dragging && (p - ev.pressPosition).sqrMagnitude >= threshold * threshold) {
					ExecuteEvents.Execute(ev.pointerDrag, ev, ExecuteEvents.beginDragHandler);
					ev.dragging = true;
					ev.eligibleForClick = false;
				}
				if (!ev.dragging) return;
				if ((object)ev.pointerPress != null && ev.pointerPress != ev.pointerDrag) {
					ExecuteEvents.Execute(ev.pointerPress, ev, ExecuteEvents.pointerUpHandler);
					ev.pointerPress = null; ev.rawPointerPress = null;
				}
				ExecuteEvents.Execute(ev.pointerDrag, ev, ExecuteEvents.dragHandler);
			}
			public void Up(float x, float y) {
				Vector2 p = new Vector2(x, y);
				ev.delta = p - ev.position; ev.position = p;
				ev.pointerCurrentRaycast = Hit(p);
				GameObject over = ev.pointerCurrentRaycast.gameObject;
				if ((object)ev.pointerPress != null) ExecuteEvents.Execute(ev.pointerPress, ev, ExecuteEvents.pointerUpHandler);
				if ((object)ev.pointerPress != null && ev.eligibleForClick && ev.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
					ExecuteEvents.Execute(ev.pointerPress, ev, ExecuteEvents.pointerClickHandler);
				else if (ev.dragging && (object)over != null)
					ExecuteEvents.ExecuteHierarchy(over, ev, ExecuteEvents.dropHandler);
				if (ev.dragging && (object)ev.pointerDrag != null) ExecuteEvents.Execute(ev.pointerDrag, ev, ExecuteEvents.endDragHandler);
				ev.eligibleForClick = false; ev.pointerPress = null; ev.rawPointerPress = null; ev.dragging = false; ev.pointerDrag = null;
				if ((object)ev.pointerEnter != null) ExecuteEvents.ExecuteHierarchy(ev.pointerEnter, ev, ExecuteEvents.pointerExitHandler);
				ev.pointerEnter = null;
			}
		}

		// A press on a 2D collider reaches its IPointerDownHandler / IPointerUpHandler, as Unity's Physics2DRaycaster does.
		static GameObject PointerDown(float x, float y) {
			Camera cam = Camera.main;
			if ((object)cam == null) return null;
			Collider2D hit = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(new Vector3(x, y, 0f)));
			if ((object)hit == null || !IsAlive(hit.gameObject) || EventSystemOff()) return null;
			PointerEventData ev = PressEvent(hit.gameObject, x, y);
			return ExecuteEvents.ExecuteHierarchy(hit.gameObject, ev, ExecuteEvents.pointerDownHandler);
		}
		static void PointerUp(GameObject pressed, float x, float y) {
			if ((object)pressed == null || !IsAlive(pressed)) return;
			ExecuteEvents.ExecuteHierarchy(pressed, PressEvent(pressed, x, y), ExecuteEvents.pointerUpHandler);
		}
		static PointerEventData PressEvent(GameObject target, float x, float y) {
			PointerEventData ev = new PointerEventData(EventSystem.current);
			ev.position = new Vector2(x, y); ev.button = PointerEventData.InputButton.Left; ev.pointerId = -1;
			ev.pointerCurrentRaycast = new RaycastResult { gameObject = target };
			return ev;
		}
	}

	public static class Player
	{
		const string Usage = "commands: tap NAME|PATH, touch X Y [SECONDS], drag X1 Y1 X2 Y2, key NAME, type TEXT, wait SECONDS, frames N, show, scene NAME, quit";
		public static void Run(TextReader input, TextWriter output) {
			string line;
			while (!Engine.QuitRequested && (line = input.ReadLine()) != null) {
				string cmd = line.Trim();
				if (cmd.Length == 0 || cmd.StartsWith("#")) continue;
				output.WriteLine("> " + cmd);
				output.Flush();
				string[] a = cmd.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				string rest = cmd.Substring(a[0].Length).Trim();
				try {
					switch (a[0].ToLowerInvariant()) {
						case "quit": PlayerPrefs.Save(); return;
						case "tap": if (rest.Length == 0) goto default; Engine.Tap(rest); break;
						case "touch": if (a.Length < 3) goto default; Engine.Touch(F(a[1]), F(a[2]), a.Length > 3 ? F(a[3]) : 0f); break;
						case "drag": if (a.Length < 5) goto default; Engine.Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4])); break;
						case "key": if (rest.Length == 0) goto default; Engine.Key(rest); break;
						case "type": Engine.Type(rest); break;
						case "wait": if (a.Length < 2) goto default; Engine.Wait(F(a[1])); break;
						case "frames": if (a.Length < 2) goto default; Engine.Frames(int.Parse(a[1])); break;
						case "show": output.Write(Engine.Show()); break;
						case "scene":
							if (rest.Length == 0) goto default;
							if (Engine.SceneCommand != null) Engine.SceneCommand(rest); else Engine.LoadScene(rest);
							break;
						default: output.WriteLine(Usage); break;
					}
				}
				catch (FormatException) { output.WriteLine(Usage); }
				output.Flush();
			}
			PlayerPrefs.Save();    // as Unity writes them when the application quits
		}
		static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }
	}
}
