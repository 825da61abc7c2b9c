// Stand-in for Unity's MonoBehaviour, ScriptableObject, Coroutine and the yield instructions (no Unity runs here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			return EngineCore.StartCoroutine(this, routine, null);
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = EngineCore.FindMethod(GetType(), methodName, value != null ? 1 : 0);
			if (m == null) m = EngineCore.FindMethod(GetType(), methodName, -1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : new object[0];
			IEnumerator e;
			try { e = (IEnumerator)m.Invoke(this, args); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
			return EngineCore.StartCoroutine(this, e, methodName);
		}
		[Obsolete] public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(Coroutine routine) { EngineCore.StopCoroutine(this, routine, null, null); }
		public void StopCoroutine(IEnumerator routine) { EngineCore.StopCoroutine(this, null, routine, null); }
		public void StopCoroutine(string methodName) { EngineCore.StopCoroutine(this, null, null, methodName); }
		public void StopAllCoroutines() { EngineCore.StopAllCoroutines(this); }

		public void Invoke(string methodName, float time) { EngineCore.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineCore.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineCore.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineCore.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return EngineCore.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return EngineCore.IsInvoking(this, methodName); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		internal bool m_EnableCalled;
		public ScriptableObject() { }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(string className) {
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = a.GetType(className);
				if (t != null) return CreateInstance(t);
			}
			return null;
		}
		public static ScriptableObject CreateInstance(Type type) {
			ScriptableObject so;
			try { so = (ScriptableObject)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
			so.name = "";
			EngineCore.RegisterScriptable(so);
			EngineCore.CallMessage(so, "Awake");
			so.m_EnableCalled = true;
			EngineCore.CallMessage(so, "OnEnable");
			return so;
		}
		/// <summary>
		/// The body is empty in this stub, so nothing is recorded, unlike Unity, where SetDirty
		/// marks the object as changed so that the editor saves it.
		/// </summary>
		public void SetDirty() { }
	}

	public class YieldInstruction { }

	// Stand-in helper: a yield instruction the frame loop polls (used by plugin stand-ins such as DOTween's WaitForCompletion).
	internal abstract class PolledYieldInstruction : YieldInstruction { internal abstract bool IsDone { get; } }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal IEnumerator m_Root;
		internal object m_Wait;
		internal double m_ResumeAt;
		internal long m_StepFrame;
		internal bool m_Done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { public WaitForEndOfFrame() { } }
	public sealed class WaitForFixedUpdate : YieldInstruction { public WaitForFixedUpdate() { } }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		double m_Until = -1;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting {
			get {
				if (m_Until < 0) m_Until = EngineCore.RealTime + waitTime;
				if (EngineCore.RealTime + 1e-6 >= m_Until) { m_Until = -1; return false; }
				return true;
			}
		}
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;
		internal bool m_AllowSceneActivation = true;
		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_IsDone ? 1f : m_Progress; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get { return m_AllowSceneActivation; } set { m_AllowSceneActivation = value; } }
		public event Action<AsyncOperation> completed;
		internal void Finish() { m_IsDone = true; m_Progress = 1f; Action<AsyncOperation> c = completed; if (c != null) c(this); }
	}
	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}
}

namespace UnityEngine.StandIn
{
	// Lets plugin stand-ins hand the frame loop a yield instruction that completes when a condition holds.
	public static class YieldBridge
	{
		sealed class Polled : PolledYieldInstruction { public Func<bool> Cond; internal override bool IsDone { get { return Cond(); } } }
		public static YieldInstruction Make(Func<bool> done) { Polled p = new Polled(); p.Cond = done; return p; }
	}
}
