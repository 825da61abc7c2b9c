// Stand-in for Unity's renderers, Camera, 2D colliders and Physics2D (no Unity runs here): nothing is drawn; colliders answer point and ray queries.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] int m_SortingOrder;
		[SerializeField] string m_SortingLayerName = "Default";
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// True whenever the renderer is enabled and its object is active, while Unity's isVisible
		/// means that some camera currently sees the renderer.
		/// </summary>
		public bool isVisible { get { return m_Enabled && (object)gameObject != null && gameObject.activeInHierarchy; } }
		public Material material {
			get { if (m_Materials.Length == 0) m_Materials = new Material[] { new Material((Shader)null) }; return m_Materials[0]; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		/// <summary>
		/// sharedMaterial is the same object as material here. In Unity, reading material makes a
		/// per-renderer copy, so edits to it leave sharedMaterial unchanged.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		/// <summary>
		/// Both array getters hand out the stored array itself, so writing an element changes the
		/// renderer. Unity returns a copy, which must be assigned back.
		/// </summary>
		public Material[] materials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
		public Material[] sharedMaterials { get { return m_Materials; } set { m_Materials = value ?? new Material[0]; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		public int sortingLayerID { get; set; }
		/// <summary>
		/// A box the size of the absolute lossy scale, centred on the position, whatever mesh is
		/// drawn; Unity uses the world bounds of the actual geometry.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, lossy()); } }
		Vector3 lossy() { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
		public bool receiveShadows { get; set; }
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get; set; } }
	public class LineRenderer : Renderer
	{
		public int positionCount { get; set; }
		public float startWidth { get; set; }
		public float endWidth { get; set; }
		public Color startColor { get; set; }
		public Color endColor { get; set; }
		public bool useWorldSpace { get; set; } = true;
		readonly Dictionary<int, Vector3> m_Points = new Dictionary<int, Vector3>();
		public void SetPosition(int index, Vector3 p) { m_Points[index] = p; }
		public Vector3 GetPosition(int index) { Vector3 p; return m_Points.TryGetValue(index, out p) ? p : Vector3.zero; }
		public void SetPositions(Vector3[] ps) { for (int i = 0; i < ps.Length; i++) m_Points[i] = ps[i]; positionCount = ps.Length; }
	}
	public class TrailRenderer : Renderer { public float time { get; set; } public void Clear() { } }

	public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_FlipX;
		[SerializeField] bool m_FlipY;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
		public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }
		public SpriteDrawMode drawMode { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
		public override Bounds bounds {
			get {
				if ((object)m_Sprite == null) return new Bounds(transform.position, Vector3.zero);
				Bounds b = m_Sprite.bounds; Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(b.center), new Vector3(Math.Abs(b.size.x * s.x), Math.Abs(b.size.y * s.y), Math.Abs(b.size.z * s.z)));
			}
		}
	}

	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
	public sealed class TextMesh : Component
	{
		[SerializeField] string m_Text = "";
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] int m_FontSize;
		[SerializeField] float m_CharacterSize = 1f;
		[SerializeField] Font m_Font;
		[SerializeField] TextAnchor m_Anchor;
		[SerializeField] TextAlignment m_Alignment;
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
		public TextAlignment alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public FontStyle fontStyle { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public float offsetZ { get; set; }
		public bool richText { get; set; } = true;
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public sealed class Camera : Behaviour
	{
		[SerializeField] bool m_Orthographic = true;
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] float m_FieldOfView = 60f;
		[SerializeField] Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		[SerializeField] float m_Depth;
		[SerializeField] float m_Near = 0.3f;
		[SerializeField] float m_Far = 1000f;
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] Rect m_Rect = new Rect(0, 0, 1, 1);
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public float nearClipPlane { get { return m_Near; } set { m_Near = value; } }
		public float farClipPlane { get { return m_Far; } set { m_Far = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		/// <summary>
		/// The setter ignores its value, unlike Unity, where setting aspect overrides the screen
		/// ratio until it is reset.
		/// </summary>
		public float aspect { get { return Screen.width / (float)Screen.height; } set { } }
		public RenderTexture targetTexture { get; set; }
		/// <summary>
		/// Falls back to the first enabled camera on an active object when none is tagged
		/// MainCamera, whereas Unity's Camera.main then returns null.
		/// </summary>
		public static Camera main {
			get {
				Camera any = null;
				foreach (GameObject g in EngineCore.LiveSceneObjectsInOrder()) {
					if (!g.activeInHierarchy) continue;
					Camera c = g.GetComponent<Camera>();
					if ((object)c == null || !c.enabled) continue;
					if (g.CompareTag("MainCamera")) return c;
					if ((object)any == null) any = c;
				}
				return any;
			}
		}
		/// <summary>
		/// Unity's Camera.current is the camera that is rendering right now, and it is null outside
		/// rendering; here it is always main.
		/// </summary>
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
		public static int allCamerasCount { get { return allCameras.Length; } }
		// Linear over the screen: the orthographic view (height 2*orthographicSize) centred on the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			float h = m_OrthographicSize * 2f, w = h * aspect;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * w, c.y + (p.y / Screen.height - 0.5f) * h, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			float h = m_OrthographicSize * 2f, w = h * aspect;
			return new Vector3(((p.x - c.x) / w + 0.5f) * Screen.width, ((p.y - c.y) / h + 0.5f) * Screen.height, p.z - c.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(ViewportToScreenPoint(p)); }
		public Vector3 WorldToViewportPoint(Vector3 p) { return ScreenToViewportPoint(WorldToScreenPoint(p)); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward); }
		/// <summary>
		/// Render does nothing here, since nothing is drawn.
		/// </summary>
		public void Render() { }
	}

	public struct Ray
	{
		Vector3 m_Origin; Vector3 m_Direction;
		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public Vector3 GetPoint(float d) { return m_Origin + m_Direction * d; }
	}

	public class Light : Behaviour { public Color color { get; set; } = Color.white; public float intensity { get; set; } = 1f; }

	// ---- 2D physics ----
	public abstract class Collider2D : Behaviour
	{
		[SerializeField] Vector2 m_Offset;
		[SerializeField] bool m_IsTrigger;
		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public PhysicsMaterial2D sharedMaterial { get; set; }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		public bool usedByEffector { get; set; }
		public abstract Bounds bounds { get; }
		internal Vector2 Center() { Vector3 p = transform.TransformPoint(new Vector3(m_Offset.x, m_Offset.y, 0f)); return new Vector2(p.x, p.y); }
		/// <summary>
		/// Tests the axis-aligned bounds, so rotation is ignored. Polygon, edge and capsule
		/// colliders act as plain boxes of their size, and their points are not used, unlike Unity,
		/// which tests the actual shape.
		/// </summary>
		public virtual bool OverlapPoint(Vector2 point) { Bounds b = bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y; }
		public bool IsTouching(Collider2D other) { return bounds.Intersects(other.bounds); }
	}
	public class BoxCollider2D : Collider2D
	{
		[SerializeField] Vector2 m_Size = Vector2.one;
		public Vector2 size { get { return m_Size; } set { m_Size = value; } }
		public float edgeRadius { get; set; }
		public override Bounds bounds { get { Vector3 s = transform.lossyScale; Vector2 c = Center(); return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(Math.Abs(m_Size.x * s.x), Math.Abs(m_Size.y * s.y), 0f)); } }
	}
	public class CircleCollider2D : Collider2D
	{
		[SerializeField] float m_Radius = 0.5f;
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		public override Bounds bounds { get { float r = WorldRadius; Vector2 c = Center(); return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(r * 2f, r * 2f, 0f)); } }
		public override bool OverlapPoint(Vector2 point) { return (point - Center()).sqrMagnitude <= WorldRadius * WorldRadius; }
	}
	public class PolygonCollider2D : BoxCollider2D { public Vector2[] points { get; set; } = new Vector2[0]; public int pathCount { get; set; } }
	public class EdgeCollider2D : BoxCollider2D { public Vector2[] points { get; set; } = new Vector2[0]; }
	public class CapsuleCollider2D : BoxCollider2D { }

	public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
	public enum ForceMode2D { Force = 0, Impulse = 1 }
	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool isKinematic { get; set; }
		public bool simulated { get; set; } = true;
		public bool freezeRotation { get; set; }
		public RigidbodyType2D bodyType { get; set; }
		public Vector2 position { get { return transform.position; } set { transform.position = value; } }
		public float rotation { get; set; }
		/// <summary>
		/// Both AddForce overloads do nothing and velocity is never applied, since no physics step
		/// runs. MovePosition moves at once, while Unity moves the body in the next physics step.
		/// </summary>
		public void AddForce(Vector2 force) { }
		public void AddForce(Vector2 force, ForceMode2D mode) { }
		public void MovePosition(Vector2 p) { position = p; }
		public void MoveRotation(float angle) { rotation = angle; }
		public void Sleep() { }
		public void WakeUp() { }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public float fraction { get; set; }
		public Transform transform { get { return (object)collider == null ? null : collider.transform; } }
		public Rigidbody2D rigidbody { get { return (object)collider == null ? null : collider.attachedRigidbody; } }
		public static implicit operator bool(RaycastHit2D hit) { return (object)hit.collider != null; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		public static bool queriesHitTriggers { get; set; } = true;
		/// <summary>
		/// queriesHitTriggers is never read here, so every query includes trigger colliders; Unity
		/// skips them when it is false.
		/// </summary>
		static List<Collider2D> Colliders(int layerMask) {
			List<Collider2D> r = new List<Collider2D>();
			foreach (GameObject g in EngineCore.LiveSceneObjectsInOrder()) {
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (Component c in g.m_Components) { Collider2D col = c as Collider2D; if ((object)col != null && col.enabled) r.Add(col); }
			}
			return r;
		}
		public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers); }
		public static Collider2D OverlapPoint(Vector2 point, int layerMask) {
			Collider2D[] all = OverlapPointAll(point, layerMask);
			return all.Length > 0 ? all[0] : null;
		}
		public static Collider2D[] OverlapPointAll(Vector2 point) { return OverlapPointAll(point, DefaultRaycastLayers); }
		// Topmost first: later in the hierarchy order is drawn on top.
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) {
			List<Collider2D> r = new List<Collider2D>();
			foreach (Collider2D c in Colliders(layerMask)) if (c.OverlapPoint(point)) r.Add(c);
			r.Reverse();
			return r.ToArray();
		}
		public static Collider2D OverlapCircle(Vector2 point, float radius) { return OverlapCircle(point, radius, DefaultRaycastLayers); }
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) { Collider2D[] a = OverlapCircleAll(point, radius, layerMask); return a.Length > 0 ? a[0] : null; }
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, DefaultRaycastLayers); }
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) {
			List<Collider2D> r = new List<Collider2D>();
			foreach (Collider2D c in Colliders(layerMask)) { Vector3 cp = c.bounds.ClosestPoint(new Vector3(point.x, point.y, c.bounds.center.z)); if ((new Vector2(cp.x, cp.y) - point).sqrMagnitude <= radius * radius) r.Add(c); }
			return r.ToArray();
		}
		public static Collider2D OverlapArea(Vector2 a, Vector2 b) {
			Bounds q = new Bounds(); q.SetMinMax(Vector2.Min(a, b), Vector2.Max(a, b));
			foreach (Collider2D c in Colliders(DefaultRaycastLayers)) { Bounds cb = c.bounds; cb.center = new Vector3(cb.center.x, cb.center.y, 0f); if (cb.Intersects(q)) return c; }
			return null;
		}
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
			RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
			return all.Length > 0 ? all[0] : new RaycastHit2D();
		}
		/// <summary>
		/// minDepth and maxDepth are ignored here; Unity drops colliders outside that z range.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth) { return Raycast(origin, direction, distance, layerMask); }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) {
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector2 d = direction.normalized;
			foreach (Collider2D c in Colliders(layerMask)) {
				float t;
				if (!RayHits(c, origin, d, out t) || t > distance) continue;
				RaycastHit2D h = new RaycastHit2D(); h.collider = c; h.distance = t; h.point = origin + d * t;
				h.fraction = float.IsInfinity(distance) ? 0f : t / distance;
				hits.Add(h);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return Raycast(start, end - start, (end - start).magnitude); }
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) { return Raycast(start, end - start, (end - start).magnitude, layerMask); }
		/// <summary>
		/// Casts with zero direction and distance, so it only hits colliders that contain the ray
		/// origin's x and y. Unity intersects the full 3D ray with colliders along its path.
		/// </summary>
		public static RaycastHit2D GetRayIntersection(Ray ray) { return Raycast(ray.origin, Vector2.zero, 0f); }
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance) { return GetRayIntersection(ray); }
		static bool RayHits(Collider2D c, Vector2 o, Vector2 d, out float t) {
			t = 0f;
			if (c.OverlapPoint(o)) return true;
			if (d.sqrMagnitude == 0f) return false;
			CircleCollider2D cc = c as CircleCollider2D;
			if ((object)cc != null) {
				Vector2 m = o - cc.Center(); float r = cc.WorldRadius;
				float b = Vector2.Dot(m, d), cq = m.sqrMagnitude - r * r;
				if (cq > 0f && b > 0f) return false;
				float disc = b * b - cq;
				if (disc < 0f) return false;
				t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
				return true;
			}
			Bounds bb = c.bounds;
			float tmin = 0f, tmax = float.PositiveInfinity;
			for (int i = 0; i < 2; i++) {
				float oi = o[i], di = d[i], lo = bb.min[i], hi = bb.max[i];
				if (Math.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) return false; continue; }
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			t = tmin;
			return true;
		}
	}
	public struct ContactPoint2D { public Vector2 point { get; set; } public Vector2 normal { get; set; } public Collider2D collider { get; set; } }
	/// <summary>
	/// contacts is empty unless code sets it, and no collisions are ever reported.
	/// </summary>
	public class Collision2D { public Collider2D collider { get; set; } public GameObject gameObject { get { return (object)collider == null ? null : collider.gameObject; } } public Transform transform { get { return (object)collider == null ? null : collider.transform; } } public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0]; }
}
