// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction) (no Unity runs here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }
	public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

	[Serializable]
	public abstract class UnityEventBase
	{
		internal List<Delegate> m_Listeners = new List<Delegate>();
		protected void AddDelegate(Delegate d) { if (d != null) m_Listeners.Add(d); }
		protected void RemoveDelegate(Delegate d) {
			for (int i = m_Listeners.Count - 1; i >= 0; i--)
				if (m_Listeners[i].Equals(d)) { m_Listeners.RemoveAt(i); return; }
		}
		protected Delegate[] Snapshot() { return m_Listeners.ToArray(); }
		public void RemoveAllListeners() { m_Listeners.Clear(); }
		/// <summary>
		/// Always 0 because this stub keeps no listeners set in the Inspector, while Unity counts
		/// them. The name, target and state members below likewise give an empty string or null, or
		/// do nothing, for any index.
		/// </summary>
		public int GetPersistentEventCount() { return 0; }
		public string GetPersistentMethodName(int index) { return ""; }
		public Object GetPersistentTarget(int index) { return null; }
		public void SetPersistentListenerState(int index, UnityEventCallState state) { }
		internal int ListenerCount { get { return m_Listeners.Count; } }
		protected static void Guard(Action call) {
			try { call(); } catch (Exception e) { Debug.LogException(e); }
		}
		// A copy for Instantiate: listeners bound to an object of the cloned tree are re-bound to its clone.
		internal UnityEventBase CloneFor(Dictionary<Object, Object> map) {
			UnityEventBase n = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (Delegate d in m_Listeners) {
				Delegate nd = d;
				Object target = d.Target as Object;
				Object mapped;
				if ((object)target != null && map != null && map.TryGetValue(target, out mapped)) {
					try { nd = Delegate.CreateDelegate(d.GetType(), mapped, d.Method); } catch (Exception) { nd = d; }
				}
				n.m_Listeners.Add(nd);
			}
			return n;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public UnityEvent() { }
		public void AddListener(UnityAction call) { AddDelegate(call); }
		public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
		public void Invoke() { foreach (Delegate d in Snapshot()) { UnityAction a = (UnityAction)d; a(); } }
	}
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }
		public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) { UnityAction<T0> a = (UnityAction<T0>)d; a(arg0); } }
	}
	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (Delegate d in Snapshot()) { UnityAction<T0, T1> a = (UnityAction<T0, T1>)d; a(arg0, arg1); } }
	}
	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveDelegate(call); }
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (Delegate d in Snapshot()) { UnityAction<T0, T1, T2> a = (UnityAction<T0, T1, T2>)d; a(arg0, arg1, arg2); } }
	}
	[Serializable]
	public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddDelegate(call); }
		public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveDelegate(call); }
		public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { foreach (Delegate d in Snapshot()) { UnityAction<T0, T1, T2, T3> a = (UnityAction<T0, T1, T2, T3>)d; a(arg0, arg1, arg2, arg3); } }
	}
}
