// Stand-in for Unity's UnityEngine.EventSystems (EventSystem, pointer events, EventTrigger, handler interfaces) (no Unity runs here).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
	public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }

	public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7, UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16 }
	public enum MoveDirection { Left, Up, Right, Down, None }

	public abstract class AbstractEventData
	{
		protected bool m_Used;
		public virtual void Reset() { m_Used = false; }
		public virtual void Use() { m_Used = true; }
		public virtual bool used { get { return m_Used; } }
	}
	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		/// <summary>
		/// Always null here, while Unity returns the event system's current input module.
		/// </summary>
		public BaseInputModule currentInputModule { get { return null; } }
		// As Unity's: the event system's current selection (kept here when the event has no event system).
		GameObject m_SelectedObject;
		public GameObject selectedObject {
			get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : m_SelectedObject; }
			set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); else m_SelectedObject = value; }
		}
	}
	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem es) : base(es) { }
		public Vector2 moveVector { get; set; }
		public MoveDirection moveDir { get; set; }
	}
	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
		public float distance;
		public int depth;
		public int sortingLayer;
		public int sortingOrder;
		public Vector3 worldPosition;
		public Vector3 worldNormal;
		public Vector2 screenPosition;
		public bool isValid { get { return (object)gameObject != null; } }
		public void Clear() { gameObject = null; }
	}
	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { eligibleForClick = false; pointerId = -1; clickCount = 0; }
		public GameObject pointerEnter { get; set; }
		public GameObject lastPress { get; private set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public List<GameObject> hovered = new List<GameObject>();
		public bool eligibleForClick { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public float clickTime { get; set; }
		public int clickCount { get; set; }
		public Vector2 scrollDelta { get; set; }
		public bool useDragThreshold { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }
		GameObject m_PointerPress;
		public GameObject pointerPress { get { return m_PointerPress; } set { if (m_PointerPress != value) { lastPress = m_PointerPress; m_PointerPress = value; } } }
		/// <summary>
		/// Both event cameras are always null here, while Unity returns the camera of the raycaster
		/// that produced the hit.
		/// </summary>
		public Camera enterEventCamera { get { return null; } }
		public Camera pressEventCamera { get { return null; } }
		public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
		public bool IsScrolling() { return scrollDelta.sqrMagnitude > 0f; }
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
		public bool IsDestroyed() { return this == null; }
	}
	public abstract class BaseInputModule : UIBehaviour { }
	/// <summary>
	/// StandaloneInputModule and TouchInputModule have empty bodies, so neither reads input or
	/// dispatches pointer events itself, as Unity's modules do.
	/// </summary>
	public class StandaloneInputModule : BaseInputModule { }
	public class TouchInputModule : BaseInputModule { }
	public abstract class BaseRaycaster : UIBehaviour { }
	public class PhysicsRaycaster : BaseRaycaster { }
	public class Physics2DRaycaster : PhysicsRaycaster { }

	public class EventSystem : UIBehaviour
	{
		static EventSystem s_Current;
		public static EventSystem current {
			get { if (s_Current == null) s_Current = FindObjectOfType<EventSystem>(); return s_Current; }
			set { s_Current = value; }
		}
		public bool sendNavigationEvents = true;
		public int pixelDragThreshold = 10;
		GameObject m_Selected;
		public GameObject currentSelectedGameObject { get { return m_Selected; } }
		public GameObject firstSelectedGameObject { get; set; }
		public bool alreadySelecting { get { return false; } }
		/// <summary>
		/// Both overloads only store the object, while Unity's SetSelectedGameObject sends
		/// OnDeselect to the previous selection and OnSelect to the new one; alreadySelecting is
		/// accordingly always false.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { m_Selected = selected; }
		/// <summary>
		/// Always false in this stub, while Unity reports whether the pointer is over an object hit
		/// by the event system's raycasts.
		/// </summary>
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
		/// <summary>
		/// Only the UI hit test below runs, so PhysicsRaycaster and Physics2DRaycaster components
		/// are never consulted, unlike Unity, which gathers results from every registered
		/// raycaster.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { RaycastUI(eventData.position, raycastResults); }
		// The GraphicRaycaster's hit test: the active raycast-target Graphics under a Canvas whose RectTransform holds the
		// point (a root Canvas covers the screen, its origin at the screen's centre), unless a parent CanvasGroup blocks no
		// raycasts or a parent Mask clips the point; topmost first (higher sortingOrder, then later in the hierarchy).
		internal static void RaycastUI(Vector2 screen, List<RaycastResult> results) {
			results.Clear();
			Vector3 canvasPoint = new Vector3(screen.x - Screen.width / 2f, screen.y - Screen.height / 2f, 0f);
			List<GameObject> all = EngineCore.LiveSceneObjectsInOrder();
			List<RaycastResult> hits = new List<RaycastResult>();
			for (int i = all.Count - 1; i >= 0; i--) {
				GameObject g = all[i];
				Graphic gr = g.activeInHierarchy ? g.GetComponent<Graphic>() : null;
				if ((object)gr == null || !gr.isActiveAndEnabled || !gr.raycastTarget) continue;
				Canvas root = null;
				for (Transform t = g.transform; (object)t != null; t = t.m_Parent) { Canvas c = t.GetComponent<Canvas>(); if ((object)c != null && c.enabled) root = c; }
				if ((object)root == null) continue;
				Vector3 world = root.transform.TransformPoint(canvasPoint);
				if (!Holds(g.transform, world) || !Reached(g.transform, world)) continue;
				hits.Add(new RaycastResult { gameObject = g, screenPosition = screen, worldPosition = world, sortingOrder = root.sortingOrder, depth = i });
			}
			results.AddRange(hits.OrderByDescending(h => h.sortingOrder));
		}
		static bool Holds(Transform t, Vector3 world) {
			Vector3 s = t.lossyScale;
			return s.x != 0f && s.y != 0f && ((RectTransform)t).rect.Contains((Vector2)t.InverseTransformPoint(world));
		}
		static bool Reached(Transform t, Vector3 world) {
			for (; (object)t != null; t = t.m_Parent) {
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) {
					if (!g.enabled) continue;
					if (!g.blocksRaycasts) return false;
					if (g.ignoreParentGroups) return true;
				}
				Mask m = t.GetComponent<Mask>();
				RectMask2D m2 = t.GetComponent<RectMask2D>();
				if ((((object)m != null && m.isActiveAndEnabled) || ((object)m2 != null && m2.isActiveAndEnabled)) && !Holds(t, world)) return false;
			}
			return true;
		}
		void OnEnable() { if (s_Current == null) s_Current = this; }
		void OnDisable() { if (s_Current == this) s_Current = null; }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		/// <summary>
		/// Event data of the wrong type becomes null here and reaches the handler, while Unity's
		/// validation throws an ArgumentException.
		/// </summary>
		static T Validate<T>(BaseEventData data) where T : class { return data as T; }
		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (h, d) => h.OnPointerEnter(Validate<PointerEventData>(d)); } }
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (h, d) => h.OnPointerExit(Validate<PointerEventData>(d)); } }
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown(Validate<PointerEventData>(d)); } }
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp(Validate<PointerEventData>(d)); } }
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick(Validate<PointerEventData>(d)); } }
		public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get { return (h, d) => h.OnInitializePotentialDrag(Validate<PointerEventData>(d)); } }
		public static EventFunction<IBeginDragHandler> beginDragHandler { get { return (h, d) => h.OnBeginDrag(Validate<PointerEventData>(d)); } }
		public static EventFunction<IDragHandler> dragHandler { get { return (h, d) => h.OnDrag(Validate<PointerEventData>(d)); } }
		public static EventFunction<IEndDragHandler> endDragHandler { get { return (h, d) => h.OnEndDrag(Validate<PointerEventData>(d)); } }
		public static EventFunction<IDropHandler> dropHandler { get { return (h, d) => h.OnDrop(Validate<PointerEventData>(d)); } }
		public static EventFunction<ISubmitHandler> submitHandler { get { return (h, d) => h.OnSubmit(d); } }
		public static EventFunction<ICancelHandler> cancelHandler { get { return (h, d) => h.OnCancel(d); } }

		static void Handlers<T>(GameObject go, List<T> list) where T : IEventSystemHandler {
			list.Clear();
			if ((object)go == null || go.m_Destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components.ToArray()) {
				if (!(c is T)) continue;
				Behaviour b = c as Behaviour;
				if ((object)b != null && !b.isActiveAndEnabled) continue;
				list.Add((T)(object)c);
			}
		}
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
			List<T> list = new List<T>();
			Handlers(target, list);
			foreach (T h in list) {
				try { functor(h, eventData); } catch (Exception e) { Debug.LogException(e); }
			}
			return list.Count > 0;
		}
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler {
			for (Transform t = (object)root == null ? null : root.transform; (object)t != null; t = t.m_Parent)
				if (Execute(t.m_GameObject, eventData, callbackFunction)) return t.m_GameObject;
			return null;
		}
		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { List<T> l = new List<T>(); Handlers(go, l); return l.Count > 0; }
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler {
			for (Transform t = (object)root == null ? null : root.transform; (object)t != null; t = t.m_Parent)
				if (CanHandleEvent<T>(t.m_GameObject)) return t.m_GameObject;
			return null;
		}
	}

	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, IScrollHandler, ISelectHandler, IDeselectHandler, ISubmitHandler, ICancelHandler, IUpdateSelectedHandler, IMoveHandler
	{
		[Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		[SerializeField] List<Entry> m_Delegates;
		public List<Entry> triggers { get { if (m_Delegates == null) m_Delegates = new List<Entry>(); return m_Delegates; } set { m_Delegates = value; } }
		[Obsolete] public List<Entry> delegates { get { return triggers; } set { triggers = value; } }
		void Fire(EventTriggerType id, BaseEventData data) {
			foreach (Entry e in triggers.ToArray()) if (e.eventID == id && e.callback != null) e.callback.Invoke(data);
		}
		public virtual void OnPointerEnter(PointerEventData d) { Fire(EventTriggerType.PointerEnter, d); }
		public virtual void OnPointerExit(PointerEventData d) { Fire(EventTriggerType.PointerExit, d); }
		public virtual void OnPointerDown(PointerEventData d) { Fire(EventTriggerType.PointerDown, d); }
		public virtual void OnPointerUp(PointerEventData d) { Fire(EventTriggerType.PointerUp, d); }
		public virtual void OnPointerClick(PointerEventData d) { Fire(EventTriggerType.PointerClick, d); }
		public virtual void OnInitializePotentialDrag(PointerEventData d) { Fire(EventTriggerType.InitializePotentialDrag, d); }
		public virtual void OnBeginDrag(PointerEventData d) { Fire(EventTriggerType.BeginDrag, d); }
		public virtual void OnDrag(PointerEventData d) { Fire(EventTriggerType.Drag, d); }
		public virtual void OnEndDrag(PointerEventData d) { Fire(EventTriggerType.EndDrag, d); }
		public virtual void OnDrop(PointerEventData d) { Fire(EventTriggerType.Drop, d); }
		public virtual void OnScroll(PointerEventData d) { Fire(EventTriggerType.Scroll, d); }
		public virtual void OnSelect(BaseEventData d) { Fire(EventTriggerType.Select, d); }
		public virtual void OnDeselect(BaseEventData d) { Fire(EventTriggerType.Deselect, d); }
		public virtual void OnSubmit(BaseEventData d) { Fire(EventTriggerType.Submit, d); }
		public virtual void OnCancel(BaseEventData d) { Fire(EventTriggerType.Cancel, d); }
		public virtual void OnUpdateSelected(BaseEventData d) { Fire(EventTriggerType.UpdateSelected, d); }
		public virtual void OnMove(AxisEventData d) { Fire(EventTriggerType.Move, d); }
	}
}
