// Stand-in for Unity's UnityEngine.SceneManagement (no Unity runs here): scenes are the host's registered builders.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly string m_Name;
		readonly int m_BuildIndex;
		readonly int m_Handle;
		internal Scene(string name, int buildIndex, int handle) { m_Name = name; m_BuildIndex = buildIndex; m_Handle = handle; }
		public string name { get { return m_Name; } }
		public int buildIndex { get { return m_BuildIndex; } }
		public int handle { get { return m_Handle; } }
		public string path { get { return "Assets/Scenes/" + m_Name + ".unity"; } }
		public bool isLoaded { get { return m_Handle != 0; } }
		public bool IsValid() { return m_Handle != 0; }
		public int rootCount { get { return GetRootGameObjects().Length; } }
		public GameObject[] GetRootGameObjects() {
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject g in EngineCore.s_Roots.ToArray())
				if (!g.m_Destroyed && g.scene.handle == m_Handle && m_Handle != 0) r.Add(g);
			return r.ToArray();
		}
		public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
		public override bool Equals(object o) { return o is Scene && ((Scene)o).m_Handle == m_Handle; }
		public override int GetHashCode() { return m_Handle; }
	}

	public static class SceneManager
	{
		internal static UnityAction<Scene, LoadSceneMode> sceneLoadedHandler;
		internal static UnityAction<Scene> sceneUnloadedHandler;
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded { add { sceneLoadedHandler += value; } remove { sceneLoadedHandler -= value; } }
		public static event UnityAction<Scene> sceneUnloaded { add { sceneUnloadedHandler += value; } remove { sceneUnloadedHandler -= value; } }
		internal static UnityAction<Scene, Scene> activeSceneChangedHandler;
		public static event UnityAction<Scene, Scene> activeSceneChanged { add { activeSceneChangedHandler += value; } remove { activeSceneChangedHandler -= value; } }
		/// <summary>
		/// Always 1 in this stub, unlike Unity, which counts every loaded scene, additive ones
		/// included.
		/// </summary>
		public static int sceneCount { get { return 1; } }
		public static int sceneCountInBuildSettings { get { return EngineCore.s_SceneOrder.Count; } }
		public static Scene GetActiveScene() { return EngineCore.ActiveScene; }
		/// <summary>
		/// Ignores the index and returns the active scene; Unity returns the loaded scene at that
		/// index.
		/// </summary>
		public static Scene GetSceneAt(int index) { return EngineCore.ActiveScene; }
		public static Scene GetSceneByName(string name) { return EngineCore.ActiveScene.name == name ? EngineCore.ActiveScene : new Scene(name, EngineCore.SceneIndex(name), 0); }
		public static Scene GetSceneByBuildIndex(int i) { return EngineCore.ActiveScene.buildIndex == i ? EngineCore.ActiveScene : new Scene(NameOf(i), i, 0); }
		/// <summary>
		/// Changes nothing and is true only for the scene already active; Unity makes the given
		/// loaded scene active.
		/// </summary>
		public static bool SetActiveScene(Scene scene) { return scene == EngineCore.ActiveScene; }
		static string NameOf(int index) { return index >= 0 && index < EngineCore.s_SceneOrder.Count ? EngineCore.s_SceneOrder[index] : "Scene" + index; }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineCore.RequestSceneLoad(sceneName, mode, null); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
			AsyncOperation op = new AsyncOperation();
			EngineCore.RequestSceneLoad(sceneName, mode, op);
			return op;
		}
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }
		public static AsyncOperation UnloadSceneAsync(string sceneName) { AsyncOperation op = new AsyncOperation(); op.Finish(); return op; }
		public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.name); }
		/// <summary>
		/// Empty body: the object stays where it is, unlike Unity, which moves a root object into
		/// that scene.
		/// </summary>
		public static void MoveGameObjectToScene(GameObject go, Scene scene) { }
	}
}
