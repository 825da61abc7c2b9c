// Stand-in for Unity's UnityEngine.UI (uGUI) components (no Unity runs here): state holders, Button/Toggle/EventTrigger react to taps.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Holds uGUI component state in plain fields and turns pointer and submit calls into
	/// UnityEvents: Button, Toggle and Slider act only while active and interactable, ScrollRect
	/// drags move its content, and InputField focus and submit drive onEndEdit. Value setters clamp
	/// or trim first and raise their event only when the stored value changes. A Toggle registers
	/// with its ToggleGroup, and the group turns the other registered toggles off when one comes
	/// on. Much layout, rendering and transition behaviour is empty or fixed here.
	/// </summary>
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public virtual Material materialForRendering { get { return material; } }
		public virtual Material defaultMaterial { get { return null; } }
		public virtual Texture mainTexture { get { return null; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public CanvasRenderer canvasRenderer { get { CanvasRenderer r = GetComponent<CanvasRenderer>(); return (object)r != null ? r : gameObject.AddComponent<CanvasRenderer>(); } }
		public int depth { get { return 0; } }
		/// <summary>
		/// These dirty marks and Rebuild do nothing in this stub, unlike Unity, where they queue
		/// the graphic for layout or mesh rebuilding on the canvas.
		/// </summary>
		public virtual void SetAllDirty() { }
		public virtual void SetLayoutDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void SetNativeSize() { }
		public virtual void Rebuild(CanvasUpdate update) { }
		/// <summary>
		/// Sets the graphic's color at once, ignoring duration and time scale; Unity instead tweens
		/// the CanvasRenderer's color over the duration and leaves the color property as it was.
		/// </summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { m_Color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, m_Color.a); }
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha); }
		/// <summary>
		/// Writes the alpha into the color property at once; Unity fades the CanvasRenderer's alpha
		/// over the duration instead.
		/// </summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { m_Color.a = alpha; }
		/// <summary>
		/// Returns the raycastTarget flag, ignoring the point and camera; Unity's version checks
		/// that the graphic is active and asks the raycast filters and CanvasGroups above it.
		/// </summary>
		public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return m_RaycastTarget; }
	}
	public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField] bool m_Maskable = true;
		public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
		public bool isMaskingGraphic { get; set; }
		public virtual void RecalculateMasking() { }
		public virtual void RecalculateClipping() { }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		public enum OriginHorizontal { Left, Right }
		public enum OriginVertical { Bottom, Top }
		public enum Origin90 { BottomLeft, TopLeft, TopRight, BottomRight }
		public enum Origin180 { Bottom, Left, Top, Right }
		public enum Origin360 { Bottom, Right, Top, Left }
		[SerializeField] Sprite m_Sprite;
		[NonSerialized] Sprite m_OverrideSprite;
		[SerializeField] Type m_Type = Type.Simple;
		[SerializeField] bool m_PreserveAspect;
		[SerializeField] bool m_FillCenter = true;
		[SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] bool m_FillClockwise = true;
		[SerializeField] int m_FillOrigin;
		[SerializeField] float m_AlphaHitTestMinimumThreshold;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
		public Type type { get { return m_Type; } set { m_Type = value; } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
		public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; } }
		public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
		public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
		public float alphaHitTestMinimumThreshold { get { return m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = value; } }
		[Obsolete] public float eventAlphaThreshold { get { return m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = value; } }
		/// <summary>
		/// Always false here; Unity reports true when the shown sprite has a non-zero border.
		/// </summary>
		public bool hasBorder { get { return false; } }
		public float preferredWidth { get { return overrideSprite != null ? overrideSprite.rect.width : 0f; } }
		public float preferredHeight { get { return overrideSprite != null ? overrideSprite.rect.height : 0f; } }
		public override Texture mainTexture { get { return overrideSprite != null ? overrideSprite.texture : null; } }
		/// <summary>
		/// Sets sizeDelta to the sprite's pixel size for every image type; Unity does this only for
		/// Simple and Filled images, scales by the image's pixelsPerUnit and first sets anchorMax
		/// to anchorMin.
		/// </summary>
		public override void SetNativeSize() { Sprite s = overrideSprite; if (s != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height); }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
		public override Texture mainTexture { get { return m_Texture; } }
		public override void SetNativeSize() { if (m_Texture != null) rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height); }
	}

	public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
	public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

	public class Text : MaskableGraphic
	{
		[SerializeField] Font m_Font;
		[SerializeField] protected string m_Text = "";
		[SerializeField] int m_FontSize = 14;
		[SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] bool m_RichText = true;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] bool m_BestFit;
		[SerializeField] int m_MinSize = 10;
		[SerializeField] int m_MaxSize = 40;
		[SerializeField] HorizontalWrapMode m_HorizontalOverflow;
		[SerializeField] VerticalWrapMode m_VerticalOverflow;
		[SerializeField] bool m_AlignByGeometry;
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
		public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
		public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
		public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; } }
		public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
		public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
		public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
		public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }
		/// <summary>
		/// A rough estimate of 0.6 of the font size per character, so 10 characters at size 14 give
		/// 84; Unity measures the laid-out text with the font through a TextGenerator.
		/// </summary>
		public float preferredWidth { get { return (m_Text ?? "").Length * m_FontSize * 0.6f; } }
		public float preferredHeight { get { return m_FontSize * m_LineSpacing * Math.Max(1, (m_Text ?? "").Split('\n').Length); } }
		public float pixelsPerUnit { get { return 1f; } }
		/// <summary>
		/// A new, empty generator on each read, reporting one line and no characters; Unity returns
		/// the cached generator filled from the last text layout.
		/// </summary>
		public TextGenerator cachedTextGenerator { get { return new TextGenerator(); } }
		public void FontTextureChanged() { }
	}

	public abstract class BaseMeshEffect : UIBehaviour { public virtual void ModifyMesh(VertexHelper vh) { } }
	public class VertexHelper { }
	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField] bool m_UseGraphicAlpha = true;
		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
		public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
		public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; } }
	}
	public class Outline : Shadow { }
	public class PositionAsUV1 : BaseMeshEffect { }

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }
		public static ColorBlock defaultColorBlock { get { ColorBlock c = new ColorBlock(); c.normalColor = Color.white; c.highlightedColor = Color.white; c.pressedColor = new Color(0.78f, 0.78f, 0.78f); c.disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f); c.colorMultiplier = 1f; c.fadeDuration = 0.1f; return c; } }
	}
	[Serializable]
	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}
	[Serializable]
	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public static Navigation defaultNavigation { get { Navigation n = new Navigation(); n.mode = Mode.Automatic; return n; } }
	}
	[Serializable]
	public class AnimationTriggers
	{
		public string normalTrigger { get; set; } = "Normal";
		public string highlightedTrigger { get; set; } = "Highlighted";
		public string pressedTrigger { get; set; } = "Pressed";
		public string disabledTrigger { get; set; } = "Disabled";
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] SpriteState m_SpriteState;
		[SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
		public AnimationTriggers animationTriggers { get { return m_AnimationTriggers; } set { m_AnimationTriggers = value; } }
		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public Animator animator { get { return GetComponent<Animator>(); } }
		public static List<Selectable> allSelectables { get { return new List<Selectable>(FindObjectsOfType<Selectable>()); } }
		// Unity: not interactable if any parent CanvasGroup (up to one that ignores parent groups) says so.
		public virtual bool IsInteractable() {
			if (!m_Interactable) return false;
			for (Transform t = transform; (object)t != null; t = t.parent) {
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) {
					if (!g.enabled) continue;
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) return true;
				}
			}
			return true;
		}
		public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
		// As Unity's: a press selects the (interactable) selectable in the current EventSystem.
		public virtual void OnPointerDown(PointerEventData eventData) { if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData); }
		/// <summary>
		/// These pointer and selection callbacks do nothing here; Unity's Selectable updates its
		/// selection state and plays the color, sprite or animation transition.
		/// </summary>
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
		/// <summary>
		/// Navigation lookups always give null here; Unity searches by the navigation mode for the
		/// nearest selectable in that direction or returns the explicit target.
		/// </summary>
		public Selectable FindSelectableOnLeft() { return null; }
		public Selectable FindSelectableOnRight() { return null; }
		public Selectable FindSelectableOnUp() { return null; }
		public Selectable FindSelectableOnDown() { return null; }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		void Press() { if (!IsActive() || !IsInteractable()) return; m_OnClick.Invoke(); }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button != PointerEventData.InputButton.Left) return; Press(); }
		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ToggleTransition { None = 0, Fade = 1 }
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public Graphic graphic;
		[SerializeField] ToggleGroup m_Group;
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;
		public ToggleGroup group { get { return m_Group; } set { m_Group = value; if (m_Group != null) m_Group.RegisterToggle(this); } }
		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }
		void Set(bool value, bool send) {
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null && value) m_Group.NotifyToggleOn(this);
			// The alpha switches at once whatever toggleTransition says; Unity cross-fades the
			// graphic's alpha when the transition is Fade.
			if (graphic != null) graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
			if (send) onValueChanged.Invoke(m_IsOn);
		}
		void InternalToggle() { if (!IsActive() || !IsInteractable()) return; if (m_IsOn && m_Group != null && !m_Group.allowSwitchOff) return; isOn = !isOn; }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button != PointerEventData.InputButton.Left) return; InternalToggle(); }
		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
		/// <summary>
		/// Nothing removes the toggle from its group on disable here, while Unity's Toggle leaves
		/// its group in OnDisable.
		/// </summary>
		void OnEnable() { if (m_Group != null) m_Group.RegisterToggle(this); }
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		readonly List<Toggle> m_Toggles = new List<Toggle>();
		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }
		internal void RegisterToggle(Toggle t) { if (!m_Toggles.Contains(t)) m_Toggles.Add(t); }
		public void UnregisterToggle(Toggle t) { m_Toggles.Remove(t); }
		public void NotifyToggleOn(Toggle t) { foreach (Toggle o in m_Toggles.ToArray()) if (o != t && o != null) o.isOn = false; }
		public bool AnyTogglesOn() { foreach (Toggle t in m_Toggles) if (t != null && t.isOn) return true; return false; }
		public IEnumerable<Toggle> ActiveToggles() { List<Toggle> r = new List<Toggle>(); foreach (Toggle t in m_Toggles) if (t != null && t.isOn) r.Add(t); return r; }
		public void SetAllTogglesOff() { foreach (Toggle t in m_Toggles.ToArray()) if (t != null) t.isOn = false; }
	}

	public class Slider : Selectable, IDragHandler
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] RectTransform m_FillRect;
		[SerializeField] RectTransform m_HandleRect;
		[SerializeField] Direction m_Direction = Direction.LeftToRight;
		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
		public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
		public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
		public float normalizedValue { get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); } set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public void SetValueWithoutNotify(float v) { Set(v, false); }
		// a press or a drag sets the value from the pointer's place along the slider (Unity measures its fill or handle area; here its own rect)
		public override void OnPointerDown(PointerEventData eventData) { base.OnPointerDown(eventData); UpdateDrag(eventData); }
		public virtual void OnDrag(PointerEventData eventData) { UpdateDrag(eventData); }
		void UpdateDrag(PointerEventData e) {
			Canvas c = GetComponentInParent<Canvas>();
			if (!IsActive() || !IsInteractable() || e.button != PointerEventData.InputButton.Left || (object)c == null) return;
			Vector3 local = transform.InverseTransformPoint(c.rootCanvas.transform.TransformPoint(new Vector3(e.position.x - Screen.width / 2f, e.position.y - Screen.height / 2f, 0f)));
			int axis = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1;
			Rect r = ((RectTransform)transform).rect;
			float t = Mathf.Clamp01((local[axis] - r.min[axis]) / r.size[axis]);
			normalizedValue = m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom ? 1f - t : t;
		}
		/// <summary>
		/// Only the stored value changes; Unity also moves the fillRect and handleRect anchors to
		/// show the new value.
		/// </summary>
		protected virtual void Set(float input, bool sendCallback) {
			float lo = Math.Min(m_MinValue, m_MaxValue), hi = Math.Max(m_MinValue, m_MaxValue);
			float v = Mathf.Clamp(input, lo, hi);
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		[SerializeField] RectTransform m_HandleRect;
		[SerializeField] Direction m_Direction;
		[SerializeField] float m_Value;
		[SerializeField] float m_Size = 0.2f;
		[SerializeField] int m_NumberOfSteps;
		[SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		/// <summary>
		/// The value is not snapped to numberOfSteps here and nothing drags the handle; Unity's
		/// Scrollbar rounds to the step grid when numberOfSteps is above 1 and moves its handle to
		/// match.
		/// </summary>
		public float value { get { return m_Value; } set { float v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; m_OnValueChanged.Invoke(v); } }
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; } }
		public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
		public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] float m_Elasticity = 0.1f;
		[SerializeField] bool m_Inertia = true;
		[SerializeField] float m_DecelerationRate = 0.135f;
		[SerializeField] float m_ScrollSensitivity = 1f;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] Scrollbar m_HorizontalScrollbar;
		[SerializeField] Scrollbar m_VerticalScrollbar;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		[SerializeField] Vector2 m_Normalized = new Vector2(0f, 1f);
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
		public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
		public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
		public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get; set; }
		// with a content, the position is where the content's bounds stand in the view's (the viewport's, or this rect's) as Unity
		// measures it, and onValueChanged fires at LateUpdate when the content has moved; without one, a value kept
		public Vector2 normalizedPosition { get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); } set { SetNormalized(0, value.x); SetNormalized(1, value.y); } }
		public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(0, value); } }
		public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(1, value); } }
		Vector2 m_PrevPosition;
		void Bounds(out Rect view, out Rect content) {
			RectTransform v = m_Viewport != null ? m_Viewport : (RectTransform)transform;
			view = v.rect;
			Vector3 a = v.InverseTransformPoint(m_Content.TransformPoint(m_Content.rect.min)), b = v.InverseTransformPoint(m_Content.TransformPoint(m_Content.rect.max));
			content = Rect.MinMaxRect(a.x, a.y, b.x, b.y);
		}
		float GetNormalized(int axis) {
			if (m_Content == null) return m_Normalized[axis];
			Rect view, content; Bounds(out view, out content);
			float hidden = content.size[axis] - view.size[axis];
			if (hidden <= 0f) return view.min[axis] > content.min[axis] ? 1f : 0f;
			return (view.min[axis] - content.min[axis]) / hidden;
		}
		void SetNormalized(int axis, float value) {
			if (m_Content == null) { if (m_Normalized[axis] == value) return; m_Normalized[axis] = value; m_OnValueChanged.Invoke(m_Normalized); return; }
			Rect view, content; Bounds(out view, out content);
			Vector2 p = m_Content.anchoredPosition;
			p[axis] += view.min[axis] - value * (content.size[axis] - view.size[axis]) - content.min[axis];
			m_Content.anchoredPosition = p;
		}
		void OnEnable() { if (m_Content != null) m_PrevPosition = m_Content.anchoredPosition; }
		void LateUpdate() {
			if (m_Content == null || m_Content.anchoredPosition == m_PrevPosition) return;
			m_PrevPosition = m_Content.anchoredPosition;
			m_OnValueChanged.Invoke(normalizedPosition);
		}
		public void StopMovement() { velocity = Vector2.zero; }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		// the content follows the finger on the allowed axes (no elasticity or inertia here)
		public virtual void OnDrag(PointerEventData eventData) {
			if (m_Content == null || !IsActive() || eventData.button != PointerEventData.InputButton.Left) return;
			m_Content.anchoredPosition += new Vector2(m_Horizontal ? eventData.delta.x : 0f, m_Vertical ? eventData.delta.y : 0f);
		}
		public virtual void OnEndDrag(PointerEventData eventData) { }
		/// <summary>
		/// Wheel scrolling does nothing here; Unity's ScrollRect moves the content by the scroll
		/// delta times scrollSensitivity.
		/// </summary>
		public virtual void OnScroll(PointerEventData data) { }
	}

	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum InputType { Standard, AutoCorrect, Password }
		public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);
		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] ContentType m_ContentType;
		[SerializeField] InputType m_InputType;
		[SerializeField] CharacterValidation m_CharacterValidation;
		[SerializeField] LineType m_LineType;
		[SerializeField] int m_CharacterLimit;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] protected string m_Text = "";
		[SerializeField] bool m_ReadOnly;
		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
		public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
		public InputType inputType { get { return m_InputType; } set { m_InputType = value; } }
		public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
		public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
		public TouchScreenKeyboardType keyboardType { get; set; }
		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = value; } }
		public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
		public bool isFocused { get; private set; }
		public bool shouldHideMobileInput { get; set; }
		public OnValidateInput onValidateInput { get; set; }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		[Obsolete] public OnChangeEvent onValueChange { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public string text {
			get { return m_Text; }
			// Only the character limit is applied here; Unity also filters the text through
			// characterValidation.
			set {
				string v = value ?? "";
				if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
				if (v == m_Text) return;
				m_Text = v;
				if (m_TextComponent != null) m_TextComponent.text = v;
				m_OnValueChanged.Invoke(v);
			}
		}
		/// <summary>
		/// Focuses without any check; Unity refuses when the field is inactive, not interactable or
		/// lacks a text component with a font, and otherwise opens the touch screen keyboard where
		/// one is supported.
		/// </summary>
		public void ActivateInputField() { isFocused = true; }
		public void DeactivateInputField() { if (isFocused) { isFocused = false; m_OnEndEdit.Invoke(m_Text); } }
		public void ForceLabelUpdate() { }
		public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
		public virtual void OnSubmit(BaseEventData eventData) { DeactivateInputField(); }
	}

	public class Dropdown : Selectable, IPointerClickHandler
	{
		[Serializable] public class OptionData { public string text; public Sprite image; public OptionData() { } public OptionData(string text) { this.text = text; } public OptionData(Sprite image) { this.image = image; } public OptionData(string text, Sprite image) { this.text = text; this.image = image; } }
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
		public Text captionText;
		public Image captionImage;
		public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		/// <summary>
		/// The index is not clamped to the options here, so any int is stored and raised; Unity
		/// clamps it into the options' range first.
		/// </summary>
		public int value { get { return m_Value; } set { if (m_Value == value) return; m_Value = value; RefreshShownValue(); m_OnValueChanged.Invoke(value); } }
		public void AddOptions(List<string> o) { foreach (string s in o) m_Options.Add(new OptionData(s)); }
		public void AddOptions(List<OptionData> o) { m_Options.AddRange(o); }
		public void ClearOptions() { m_Options.Clear(); m_Value = 0; }
		public void RefreshShownValue() { if (captionText != null && m_Value >= 0 && m_Value < m_Options.Count) captionText.text = m_Options[m_Value].text; }
		/// <summary>
		/// A click does nothing here; Unity's Dropdown opens its list of options.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData) { }
	}

	public class Mask : UIBehaviour
	{
		[SerializeField] bool m_ShowMaskGraphic = true;
		public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		/// <summary>
		/// Active state alone decides here; Unity also requires a Graphic on the same object.
		/// </summary>
		public virtual bool MaskEnabled() { return IsActive(); }
	}
	public class RectMask2D : UIBehaviour { }

	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		[SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
		public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
		/// <summary>
		/// No layout is computed by this stub; Unity's layout groups size and place the child
		/// RectTransforms from padding, spacing, alignment and the children's layout elements.
		/// </summary>
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
		public virtual float preferredWidth { get { return 0f; } }
		public virtual float preferredHeight { get { return 0f; } }
	}
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;
		[SerializeField] protected bool m_ChildForceExpandWidth = true;
		[SerializeField] protected bool m_ChildForceExpandHeight = true;
		[SerializeField] protected bool m_ChildControlWidth = true;
		[SerializeField] protected bool m_ChildControlHeight = true;
		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
		public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
		public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
		public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }
	}
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }
		[SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Spacing = Vector2.zero;
		[SerializeField] Corner m_StartCorner;
		[SerializeField] Axis m_StartAxis;
		[SerializeField] Constraint m_Constraint;
		[SerializeField] int m_ConstraintCount = 2;
		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; } }
		public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
		public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
		public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = value; } }
	}
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }
		[SerializeField] FitMode m_HorizontalFit;
		[SerializeField] FitMode m_VerticalFit;
		public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
		public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}
	public class AspectRatioFitter : UIBehaviour
	{
		public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
		public AspectMode aspectMode { get; set; }
		public float aspectRatio { get; set; } = 1f;
	}
	public class LayoutElement : UIBehaviour
	{
		[SerializeField] bool m_IgnoreLayout;
		[SerializeField] float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1, m_FlexibleWidth = -1, m_FlexibleHeight = -1;
		public bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
		public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
		public float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
		public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
		public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
		public float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
		public float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
	}
	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}
	public static class LayoutUtility
	{
		/// <summary>
		/// Returns the current rect size; Unity returns the preferred size gathered from the layout
		/// elements on the object.
		/// </summary>
		public static float GetPreferredWidth(RectTransform rect) { return rect.rect.width; }
		public static float GetPreferredHeight(RectTransform rect) { return rect.rect.height; }
	}

	/// <summary>
	/// Its settings are only stored; Unity's CanvasScaler derives the canvas scaleFactor from them.
	/// </summary>
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
		[SerializeField] ScaleMode m_UiScaleMode;
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
		[SerializeField] ScreenMatchMode m_ScreenMatchMode;
		[SerializeField] float m_MatchWidthOrHeight;
		[SerializeField] float m_ScaleFactor = 1f;
		public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
		public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
	}
	public class GraphicRaycaster : BaseRaycaster
	{
		public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }
		public bool ignoreReversedGraphics = true;
		public BlockingObjects blockingObjects;
	}
	public class TextGenerator
	{
		public int lineCount { get { return 1; } }
		public int characterCount { get { return 0; } }
	}
}

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	public sealed class Canvas : Behaviour
	{
		[SerializeField] RenderMode m_RenderMode;
		[SerializeField] Camera m_Camera;
		[SerializeField] int m_SortingOrder;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] bool m_OverrideSorting;
		[SerializeField] float m_PlaneDistance = 100f;
		[SerializeField] float m_ScaleFactor = 1f;
		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		public int sortingLayerID { get; set; }
		public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
		public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
		public bool pixelPerfect { get; set; }
		public bool isRootCanvas { get { Transform p = transform.parent; return (object)p == null || p.GetComponentInParent<Canvas>() == null; } }
		public Canvas rootCanvas { get { Canvas c = this; for (Transform t = transform.parent; (object)t != null; t = t.parent) { Canvas o = t.GetComponent<Canvas>(); if ((object)o != null) c = o; } return c; } }
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;
		[SerializeField] bool m_IgnoreParentGroups;
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
		public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
	}

	public sealed class CanvasRenderer : Component
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] float m_Alpha = 1f;
		public bool cull { get; set; }
		public void SetColor(Color c) { m_Color = c; }
		public Color GetColor() { return m_Color; }
		public void SetAlpha(float a) { m_Alpha = a; }
		public float GetAlpha() { return m_Alpha; }
		public void Clear() { }
	}

	public static class RectTransformUtility
	{
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) {
			Vector2 local;
			ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
			return rect.rect.Contains(local);
		}
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
			Vector3 w;
			ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out w);
			localPoint = rect.InverseTransformPoint(w);
			return true;
		}
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint) {
			// With a camera, the point is taken at depth zero from the camera and the call always
			// returns true; Unity casts the screen ray onto the rect's plane and returns false
			// when it misses.
			worldPoint = (object)cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0f) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			return true;
		}
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return (object)cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint); }
	}
}
