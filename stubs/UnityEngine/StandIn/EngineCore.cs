// Stand-in for the Unity player loop (no Unity runs here): object registry, lifecycle messages, frames, coroutines, Invoke, Destroy, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
	internal static class EngineCore
	{
		/// <summary>
		/// Every frame advances time by exactly this fixed sixtieth of a second, unlike Unity,
		/// where deltaTime follows the measured length of each real frame.
		/// </summary>
		internal const float FrameStep = 1f / 60f;
		internal static SceneKind CreationKind = SceneKind.Scene;
		static long s_Serial;
		internal static readonly List<GameObject> s_Roots = new List<GameObject>();
		internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		internal static readonly List<ScriptableObject> s_Scriptables = new List<ScriptableObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
		static int s_DeferDepth;
		internal static readonly List<Behaviour> s_Deferred = new List<Behaviour>();
		internal static readonly List<Task> s_Network = new List<Task>();
		internal static bool InFrame;
		static string s_PendingScene;
		static LoadSceneMode s_PendingMode;
		static AsyncOperation s_PendingOp;
		internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		internal static readonly List<string> s_SceneOrder = new List<string>();
		internal static Scene ActiveScene = new Scene("", -1, 1);
		static int s_SceneHandle = 1;

		// time
		internal static double GameTime, UnscaledTime, RealTime, LevelLoadTime;
		internal static float DeltaTime, UnscaledDeltaTime, TimeScale = 1f;
		internal static long FrameCount;
		internal static bool QuitRequested;
		internal static Action TweenTick;

		class InvokeEntry { public MonoBehaviour Owner; public string Name; public double At; public float Repeat; public bool Dead; }

		// ---------- registry ----------
		internal static void RegisterGameObject(GameObject g) { g.m_Serial = ++s_Serial; s_Roots.Add(g); }
		internal static void RegisterScriptable(ScriptableObject so) { s_Scriptables.Add(so); }
		internal static void OnParentChanged(Transform t) {
			GameObject g = t.m_GameObject;
			if ((object)t.m_Parent == null) { if (!s_Roots.Contains(g)) s_Roots.Add(g); }
			else s_Roots.Remove(g);
		}
		internal static int RootIndex(GameObject g) { int i = 0; foreach (GameObject r in s_Roots) { if ((object)r == g) return i; if (r.m_Kind == g.m_Kind) i++; } return -1; }
		internal static void SetRootIndex(GameObject g, int index) {
			s_Roots.Remove(g);
			if (index < 0) index = 0;
			if (index > s_Roots.Count) index = s_Roots.Count;
			s_Roots.Insert(index, g);
		}
		// a prefab built again under its path (the start runs once per restart): the old tree leaves the frame loop, still usable by whoever holds it
		internal static void Forget(GameObject prefab) {
			if (prefab.m_Kind != SceneKind.Prefab || (object)prefab.m_Transform.m_Parent != null) return;
			HashSet<Component> tree = new HashSet<Component>();
			foreach (GameObject g in Descendants(prefab, true)) tree.UnionWith(g.m_Components);
			s_Behaviours.RemoveAll(b => tree.Contains(b));
			s_Roots.Remove(prefab);
		}
		internal static Scene SceneOf(GameObject g) {
			SceneKind k = g.m_Transform.root.m_GameObject.m_Kind;
			if (k == SceneKind.DontDestroy) return new Scene("DontDestroyOnLoad", -1, -1);
			if (k == SceneKind.Prefab) return new Scene("", -1, 0);
			return ActiveScene;
		}
		internal static IEnumerable<GameObject> Descendants(GameObject g, bool includeSelf) {
			List<GameObject> r = new List<GameObject>();
			AddTree(g.m_Transform, r, includeSelf);
			return r;
		}
		static void AddTree(Transform t, List<GameObject> r, bool self) {
			if (self) r.Add(t.m_GameObject);
			foreach (Transform c in t.m_Children) AddTree(c, r, true);
		}
		// live objects of the scene and DontDestroyOnLoad (not prefabs), hierarchy order
		internal static List<GameObject> LiveSceneObjectsInOrder() {
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject g in s_Roots.ToArray()) if (!g.m_Destroyed && g.m_Kind != SceneKind.Prefab) AddTree(g.m_Transform, r, true);
			return r;
		}
		internal static bool PathMatches(GameObject g, string[] parts, bool rooted) {
			Transform t = g.m_Transform;
			for (int i = parts.Length - 1; i >= 0; i--) {
				if ((object)t == null || t.m_GameObject.name != parts[i]) return false;
				t = t.m_Parent;
			}
			return !rooted || (object)t == null;
		}
		internal static IEnumerable<Object> FindAll(Type type, bool includeInactive) {
			List<Object> r = new List<Object>();
			if (typeof(ScriptableObject).IsAssignableFrom(type) || (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && !type.IsInterface && type.IsSubclassOf(typeof(Object)) == false && type != typeof(Object))) {
				foreach (ScriptableObject so in s_Scriptables.ToArray()) if (!so.m_Destroyed && type.IsInstanceOfType(so)) r.Add(so);
				return r;
			}
			List<GameObject> objs = LiveSceneObjectsInOrder();
			if (includeInactive) foreach (GameObject g in s_Roots.ToArray()) if (!g.m_Destroyed && g.m_Kind == SceneKind.Prefab) AddTree(g.m_Transform, objs, true);
			foreach (GameObject g in objs) {
				if (!includeInactive && !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) { r.Add(g); continue; }
				foreach (Component c in g.m_Components) if (type.IsInstanceOfType(c)) r.Add(c);
			}
			if (type == typeof(Object) || type == typeof(ScriptableObject)) foreach (ScriptableObject so in s_Scriptables.ToArray()) if (!so.m_Destroyed) r.Add(so);
			return r;
		}

		// ---------- log ----------
		static System.IO.TextWriter s_Out;
		// null means the current Console.Out
		internal static System.IO.TextWriter Out { get { return s_Out ?? Console.Out; } set { s_Out = value; } }
		internal static event Action<string> Logged;
		internal static void Log(string line) {
			try { Out.WriteLine(line); Out.Flush(); } catch (Exception) { }
			Action<string> h = Logged;
			if (h != null) h(line);
		}

		// ---------- reflection messages ----------
		static readonly Dictionary<(Type, string, int), MethodInfo> s_MethodCache = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type t, string name, int paramCount) {
			(Type, string, int) key = (t, name, paramCount);
			MethodInfo found;
			if (s_MethodCache.TryGetValue(key, out found)) return found;
			found = null;
			for (Type cur = t; cur != null && cur != typeof(object) && found == null; cur = cur.BaseType) {
				foreach (MethodInfo m in cur.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (paramCount >= 0 ? n == paramCount : n <= 1) { found = m; break; }
				}
			}
			s_MethodCache[key] = found;
			return found;
		}
		internal static object CallMessage(Object target, string name) {
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			if (m == null) return null;
			try { return m.Invoke(target, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}
		internal static bool SendMessage(GameObject g, string methodName, object value, bool hasValue, SendMessageOptions options) {
			if (g.m_Destroyed) return false;
			bool any = false;
			if (g.activeInHierarchy) {
				foreach (Component c in g.m_Components.ToArray()) {
					if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
					MethodInfo m = FindMethod(c.GetType(), methodName, 1);
					if (m != null && hasValue == false && FindMethod(c.GetType(), methodName, 0) != null) m = null;
					if (m == null) m = FindMethod(c.GetType(), methodName, 0);
					if (m == null) continue;
					any = true;
					object[] args = null;
					if (m.GetParameters().Length == 1) {
						Type pt = m.GetParameters()[0].ParameterType;
						object v = value;
						if (v != null && !pt.IsInstanceOfType(v)) { try { v = Convert.ChangeType(v, pt); } catch (Exception) { } }
						if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
						args = new object[] { v };
					}
					try {
						object r = m.Invoke(c, args);
						IEnumerator e = r as IEnumerator;
						if (e != null) StartCoroutine((MonoBehaviour)c, e, methodName);
					}
					catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
					catch (ArgumentException ex) { Debug.LogException(ex); }
				}
			}
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			return any;
		}

		// ---------- components and lifecycle ----------
		internal static Component AddComponent(GameObject g, Type type, bool withRequired) {
			if (g.m_Destroyed) return null;
			if (type == null) return null;
			if (type == typeof(Transform) || type == typeof(RectTransform)) return g.m_Transform;
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) {
				Debug.LogError("AddComponent: cannot add '" + type.Name + "' (abstract or not a component)");
				return null;
			}
			if (withRequired) {
				foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true)) {
					foreach (Type t in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
						if (t != null && (object)g.GetComponent(t) == null && !t.IsAbstract) AddComponent(g, t, true);
				}
				if (type.GetCustomAttributes(typeof(DisallowMultipleComponent), true).Length > 0 && (object)g.GetComponent(type) != null) {
					Debug.LogWarning("Can't add component '" + type.Name + "' to " + g.name + " because such a component is already added");
					return null;
				}
			}
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			c.m_GameObject = g;
			g.m_Components.Add(c);
			Behaviour b = c as Behaviour;
			if (b != null) {
				s_Behaviours.Add(b);
				if (s_DeferDepth > 0) { b.m_Deferred = true; s_Deferred.Add(b); }
				else SyncComponent(b);
			}
			return c;
		}

		internal static void SyncComponent(Behaviour b) {
			if (b.m_Destroyed || b.m_Deferred) return;
			GameObject g = b.m_GameObject;
			if ((object)g == null || g.m_Destroyed) return;
			bool active = g.activeInHierarchy;
			if (active && !b.m_Awoken) {
				b.m_Awoken = true;
				CallMessage(b, "Awake");
				if (b.m_Destroyed || g.m_Destroyed) return;
				active = g.activeInHierarchy;
			}
			bool should = active && b.m_Enabled && b.m_Awoken;
			if (should && !b.m_EnableCalled) { b.m_EnableCalled = true; CallMessage(b, "OnEnable"); }
			else if (!should && b.m_EnableCalled) { b.m_EnableCalled = false; CallMessage(b, "OnDisable"); }
			if (!active && b is MonoBehaviour) StopAllCoroutines((MonoBehaviour)b);
		}
		internal static void SyncTree(GameObject g) {
			foreach (GameObject d in Descendants(g, true))
				foreach (Component c in d.m_Components.ToArray())
					if (c is Behaviour) SyncComponent((Behaviour)c);
		}

		// Runs body with Awake/OnEnable deferred; optionally fills the new objects' serialized fields; then wakes them in creation order.
		internal static void RunDeferred(Action body, bool fill, bool catchErrors) {
			s_DeferDepth++;
			int start = s_Deferred.Count;
			int soStart = s_Scriptables.Count;
			try {
				if (catchErrors) {
					try { body(); } catch (Exception e) { Debug.LogException(e); }
				}
				else body();
				if (fill) {
					List<Behaviour> created = s_Deferred.GetRange(start, s_Deferred.Count - start);
					List<ScriptableObject> sos = s_Scriptables.GetRange(soStart, s_Scriptables.Count - soStart);
					Filler.Fill(created, sos);
				}
			}
			finally {
				s_DeferDepth--;
				if (s_DeferDepth == 0) FlushDeferred();
			}
		}
		static void FlushDeferred() {
			while (s_Deferred.Count > 0) {
				List<Behaviour> list = new List<Behaviour>(s_Deferred);
				s_Deferred.Clear();
				foreach (Behaviour b in list) b.m_Deferred = false;
				foreach (Behaviour b in list) SyncComponent(b);
			}
		}

		// ---------- destroy ----------
		internal static void ScheduleDestroy(Object obj, float t) {
			if (t <= 0f) {
				if (obj.m_DestroyPending) return;
				obj.m_DestroyPending = true;
				s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, -1));
			}
			else s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, GameTime + t));
		}
		static void ProcessDestroys() {
			for (int guard = 0; guard < 100; guard++) {
				List<Object> due = new List<Object>();
				for (int i = 0; i < s_DestroyQueue.Count; i++) {
					KeyValuePair<Object, double> e = s_DestroyQueue[i];
					if (e.Value < 0 || GameTime + 1e-5 >= e.Value) { due.Add(e.Key); s_DestroyQueue.RemoveAt(i); i--; }
				}
				if (due.Count == 0) return;
				foreach (Object o in due) if (!o.m_Destroyed) DestroyNow(o);
			}
		}
		internal static void DestroyNow(Object obj) {
			if (obj.m_Destroyed) return;
			GameObject g = obj as GameObject;
			if ((object)g != null) { DestroyGameObject(g); return; }
			Component c = obj as Component;
			if ((object)c != null) {
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead."); c.m_DestroyPending = false; return; }
				DestroyComponent(c);
				return;
			}
			ScriptableObject so = obj as ScriptableObject;
			if ((object)so != null) {
				if (so.m_EnableCalled) { so.m_EnableCalled = false; CallMessage(so, "OnDisable"); }
				CallMessage(so, "OnDestroy");
				s_Scriptables.Remove(so);
			}
			obj.m_Destroyed = true;
		}
		static void DestroyComponent(Component c) {
			Behaviour b = c as Behaviour;
			if (b != null) {
				if (b.m_EnableCalled) { b.m_EnableCalled = false; CallMessage(b, "OnDisable"); }
				if (b is MonoBehaviour) { StopAllCoroutines((MonoBehaviour)b); CancelInvoke((MonoBehaviour)b, null); }
				if (b.m_Awoken) CallMessage(b, "OnDestroy");
			}
			c.m_Destroyed = true;
			if ((object)c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
		}
		internal static void DestroyGameObject(GameObject g) {
			if (g.m_Destroyed) return;
			List<GameObject> all = new List<GameObject>(Descendants(g, true));
			foreach (GameObject d in all) d.m_DestroyPending = true;
			foreach (GameObject d in all)
				foreach (Component c in d.m_Components.ToArray()) {
					Behaviour b = c as Behaviour;
					if (b != null && b.m_EnableCalled && !b.m_Destroyed) { b.m_EnableCalled = false; CallMessage(b, "OnDisable"); }
				}
			foreach (GameObject d in all)
				foreach (Component c in d.m_Components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) { StopAllCoroutines(mb); CancelInvoke(mb, null); }
					Behaviour b = c as Behaviour;
					if (b != null && b.m_Awoken && !b.m_Destroyed) CallMessage(b, "OnDestroy");
				}
			foreach (GameObject d in all) {
				foreach (Component c in d.m_Components) c.m_Destroyed = true;
				d.m_Destroyed = true;
			}
			Transform t = g.m_Transform;
			if ((object)t.m_Parent != null) { t.m_Parent.m_Children.Remove(t); t.m_Parent = null; }
			s_Roots.Remove(g);
		}

		// ---------- coroutines ----------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (owner.m_Destroyed || (object)owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner; co.m_MethodName = methodName; co.m_Root = routine;
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}
		static void Step(Coroutine co) {
			co.m_StepFrame = FrameCount;
			co.m_Wait = null;
			while (co.m_Stack.Count > 0) {
				if (co.m_Done) return;
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
				if (co.m_Done) return;
				if (!moved) { co.m_Stack.Pop(); continue; }
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null && !(y is CustomYieldInstruction)) { co.m_Stack.Push(nested); continue; }
				co.m_Wait = y;
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null) co.m_ResumeAt = GameTime + w.m_Seconds;
				return;
			}
			co.m_Done = true;
			// as in Unity, a coroutine waiting on this one resumes right away
			foreach (Coroutine other in s_Coroutines.ToArray())
				if (!other.m_Done && (object)other.m_Wait == co && !other.m_Owner.m_Destroyed && other.m_Owner.m_GameObject.activeInHierarchy) Step(other);
		}
		static bool Ready(Coroutine co) {
			object w = co.m_Wait;
			if (w is WaitForEndOfFrame) return false;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			if (co.m_StepFrame >= FrameCount) return false;
			if (w is WaitForSeconds) return GameTime + 1e-5 >= co.m_ResumeAt;
			if (w is CustomYieldInstruction) {
				try { return !((CustomYieldInstruction)w).keepWaiting; }
				catch (Exception e) { Debug.LogException(e); return true; }
			}
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is PolledYieldInstruction) return ((PolledYieldInstruction)w).IsDone;
			return true;
		}
		static void ResumeCoroutines(bool endOfFrame) {
			foreach (Coroutine co in s_Coroutines.ToArray()) {
				if (co.m_Done) continue;
				MonoBehaviour o = co.m_Owner;
				if (o.m_Destroyed || (object)o.m_GameObject == null || !o.m_GameObject.activeInHierarchy) { co.m_Done = true; continue; }
				if (endOfFrame ? co.m_Wait is WaitForEndOfFrame : Ready(co)) Step(co);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}
		internal static void StopCoroutine(MonoBehaviour owner, Coroutine c, IEnumerator e, string name) {
			foreach (Coroutine co in s_Coroutines) {
				if ((object)co.m_Owner != owner) continue;
				if ((c != null && co == c) || (e != null && co.m_Root == e) || (name != null && co.m_MethodName == name)) co.m_Done = true;
			}
		}
		internal static void StopAllCoroutines(MonoBehaviour owner) {
			foreach (Coroutine co in s_Coroutines) if ((object)co.m_Owner == owner) co.m_Done = true;
		}
		internal static bool HasCoroutines(MonoBehaviour owner) { foreach (Coroutine co in s_Coroutines) if ((object)co.m_Owner == owner && !co.m_Done) return true; return false; }

		// ---------- Invoke ----------
		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat) {
			if (FindMethod(owner.GetType(), name, 0) == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called."); return; }
			InvokeEntry e = new InvokeEntry();
			e.Owner = owner; e.Name = name; e.At = GameTime + Math.Max(0f, time); e.Repeat = repeat;
			s_Invokes.Add(e);
		}
		internal static void CancelInvoke(MonoBehaviour owner, string name) {
			foreach (InvokeEntry e in s_Invokes) if ((object)e.Owner == owner && (name == null || e.Name == name)) e.Dead = true;
		}
		internal static bool IsInvoking(MonoBehaviour owner, string name) {
			foreach (InvokeEntry e in s_Invokes) if (!e.Dead && (object)e.Owner == owner && (name == null || e.Name == name)) return true;
			return false;
		}
		static void ProcessInvokes() {
			foreach (InvokeEntry e in s_Invokes.ToArray()) {
				if (e.Dead) continue;
				if (e.Owner.m_Destroyed) { e.Dead = true; continue; }
				if (GameTime + 1e-5 < e.At) continue;
				if (e.Repeat > 0f) e.At += e.Repeat; else e.Dead = true;
				CallMessage(e.Owner, e.Name);
			}
			s_Invokes.RemoveAll(x => x.Dead);
		}

		// ---------- scenes ----------
		internal static void RequestSceneLoad(string name, LoadSceneMode mode, AsyncOperation op) {
			// An asynchronous load, or any load requested during a frame, jumps straight to 0.9
			// progress and runs whole after the current or a later Frame(), unlike Unity, where
			// the progress value rises while the scene loads over several frames.
			if (InFrame || op != null) { s_PendingScene = name; s_PendingMode = mode; s_PendingOp = op; if (op != null) op.m_Progress = 0.9f; return; }
			LoadSceneNow(name, mode);
			if (op != null) op.Finish();
		}
		internal static int SceneIndex(string name) { return s_SceneOrder.IndexOf(name); }
		internal static void LoadSceneNow(string name, LoadSceneMode mode) {
			if (mode == LoadSceneMode.Single) {
				foreach (GameObject r in s_Roots.ToArray())
					if (!r.m_Destroyed && r.m_Kind == SceneKind.Scene) DestroyGameObject(r);
				Scene old = ActiveScene;
				if (SceneManager.sceneUnloadedHandler != null) SceneManager.sceneUnloadedHandler(old);
				ActiveScene = new Scene(name, SceneIndex(name), ++s_SceneHandle);
				LevelLoadTime = GameTime;
				if (SceneManager.activeSceneChangedHandler != null) { try { SceneManager.activeSceneChangedHandler(old, ActiveScene); } catch (Exception e) { Debug.LogException(e); } }
			}
			Action builder;
			// A scene name with no builder is logged and loaded as an empty scene, unlike Unity,
			// which gives an error and loads nothing when the scene is not in the build.
			if (s_Builders.TryGetValue(name, out builder)) RunDeferred(builder, true, true);
			else Log("[engine] scene '" + name + "' has no code in this project: loaded empty");
			if (SceneManager.sceneLoadedHandler != null) {
				try { SceneManager.sceneLoadedHandler(ActiveScene, mode); } catch (Exception e) { Debug.LogException(e); }
			}
		}

		// ---------- frame ----------
		internal static void Frame() {
			if (InFrame) { Debug.LogError("[engine] Frame() called inside a frame"); return; }
			InFrame = true;
			try {
				ThrottleNetwork();
				FrameCount++;
				UnscaledDeltaTime = FrameStep;
				DeltaTime = FrameStep * TimeScale;
				GameTime += DeltaTime;
				UnscaledTime += FrameStep;
				// The real-time clock also moves by the fixed step rather than by the wall clock,
				// unlike Unity's realtimeSinceStartup, which follows real elapsed time.
				RealTime += FrameStep;
				s_Behaviours.RemoveAll(b => b.m_Destroyed);
				Behaviour[] snap = s_Behaviours.ToArray();
				foreach (Behaviour b in snap) {
					if (b.m_Destroyed || !b.m_EnableCalled || b.m_Started) continue;
					b.m_Started = true;
					object r = CallMessage(b, "Start");
					IEnumerator e = r as IEnumerator;
					if (e != null && b is MonoBehaviour && !b.m_Destroyed) StartCoroutine((MonoBehaviour)b, e, "Start");
				}
				// No FixedUpdate step runs in this frame loop, unlike Unity, which calls
				// FixedUpdate on its fixed-time schedule before Update.
				foreach (Behaviour b in snap) if (!b.m_Destroyed && b.m_EnableCalled && b.m_Started) CallMessage(b, "Update");
				ProcessInvokes();
				if (TweenTick != null) { try { TweenTick(); } catch (Exception e) { Debug.LogException(e); } }
				ResumeCoroutines(false);
				foreach (Behaviour b in snap) if (!b.m_Destroyed && b.m_EnableCalled && b.m_Started) CallMessage(b, "LateUpdate");
				// the frame is rendered (one camera here): OnRenderObject, before the end-of-frame coroutines
				foreach (Behaviour b in snap) if (!b.m_Destroyed && b.m_EnableCalled && b.m_Started) CallMessage(b, "OnRenderObject");
				ResumeCoroutines(true);
				ProcessDestroys();
			}
			finally { InFrame = false; }
			if (s_PendingScene != null && (s_PendingOp == null || s_PendingOp.m_AllowSceneActivation)) {
				string n = s_PendingScene; AsyncOperation op = s_PendingOp; LoadSceneMode m = s_PendingMode;
				s_PendingScene = null; s_PendingOp = null;
				LoadSceneNow(n, m);
				if (op != null) op.Finish();
			}
		}
		static void ThrottleNetwork() {
			lock (s_Network) s_Network.RemoveAll(t => t.IsCompleted);
			Task[] pending;
			lock (s_Network) pending = s_Network.ToArray();
			if (pending.Length > 0) { try { Task.WaitAny(pending, (int)(FrameStep * 1000f)); } catch (Exception) { } }
		}

		internal static void Reset() {
			foreach (GameObject r in s_Roots.ToArray()) if (!r.m_Destroyed && r.m_Kind != SceneKind.Prefab) DestroyGameObject(r);
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_DestroyQueue.Clear();
			s_Deferred.Clear();
			s_DeferDepth = 0;
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_Scriptables.Clear();
			s_PendingScene = null; s_PendingOp = null;
			GameTime = UnscaledTime = RealTime = LevelLoadTime = 0; DeltaTime = 0; UnscaledDeltaTime = 0; TimeScale = 1f; FrameCount = 0;
			QuitRequested = false;
			ActiveScene = new Scene("", -1, ++s_SceneHandle);
			CreationKind = SceneKind.Scene;
		}
	}
}
