// Stand-in for Unity's object cloning (Instantiate) and the scene serializer's defaults (filling unset serialized fields); no Unity runs here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
	internal static class Serial
	{
		static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
		// Fields Unity would serialize: instance, public or [SerializeField], not [NonSerialized], not readonly/const, of a serializable type.
		internal static List<FieldInfo> Fields(Type t) {
			List<FieldInfo> r;
			if (s_Fields.TryGetValue(t, out r)) return r;
			r = new List<FieldInfo>();
			for (Type cur = t; cur != null && cur != typeof(object) && cur != typeof(Object); cur = cur.BaseType) {
				foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (!IsSerializableType(f.FieldType)) continue;
					r.Add(f);
				}
			}
			s_Fields[t] = r;
			return r;
		}
		internal static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }
		internal static bool IsSerializableType(Type t) {
			// Fields typed object count as serializable here; Unity's serializer does not
			// serialize System.Object fields.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(object)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsValueType) return !t.IsGenericType || IsStub(t);
			return IsPlainSerializableClass(t);
		}
		internal static bool IsPlainSerializableClass(Type t) {
			if (!t.IsClass || t.IsAbstract || t.IsGenericTypeDefinition || typeof(Object).IsAssignableFrom(t)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}
		internal static object NewInstance(Type t) {
			try { return Activator.CreateInstance(t, true); }
			catch (Exception) { return RuntimeHelpers.GetUninitializedObject(t); }
		}
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, bool hasPos, Vector3 pos, Quaternion rot) {
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if ((object)src == null && original is Component) src = ((Component)original).gameObject;
			if ((object)src == null) return CloneAsset(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance as IEqualityComparer<Object>);
			GameObject root = null;
			EngineCore.RunDeferred(delegate {
				List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
				root = CloneTree(src, null, map, pairs);
				foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
				root.name = src.name + "(Clone)";
				if (hasPos) {
					if ((object)parent != null) root.transform.SetParent(parent, false);
					root.transform.position = pos;
					root.transform.rotation = rot;
				}
				else if ((object)parent != null) root.transform.SetParent(parent, worldSpace);
			}, false, false);
			Object result;
			return map.TryGetValue(original, out result) ? result : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs) {
			GameObject g = new GameObject(src.name);
			g.m_ActiveSelf = src.m_ActiveSelf;
			g.tag = src.tag;
			g.layer = src.layer;
			g.hideFlags = src.hideFlags;
			g.m_Transform.CopyLocal(src.m_Transform);
			g.m_Transform.CopyRect(src.m_Transform);
			map[src] = g;
			map[src.m_Transform] = g.m_Transform;
			if ((object)parent != null) {
				g.m_Transform.m_Parent = parent;
				parent.m_Children.Add(g.m_Transform);
				EngineCore.OnParentChanged(g.m_Transform);
			}
			foreach (Component c in src.m_Components) {
				if (c is Transform) continue;
				Component nc = EngineCore.AddComponent(g, c.GetType(), false);
				if ((object)nc == null) continue;
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in src.m_Transform.m_Children) CloneTree(child.m_GameObject, g.m_Transform, map, pairs);
			return g;
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in Serial.Fields(src.GetType())) {
				try { f.SetValue(dst, CopyValue(f.GetValue(src), map, 0)); }
				catch (Exception e) { Debug.LogWarning("[engine] Instantiate: could not copy field " + f.Name + ": " + e.Message); }
			}
		}

		internal static object CopyValue(object v, Dictionary<Object, Object> map, int depth) {
			if (v == null) return null;
			Object uo = v as Object;
			if ((object)uo != null) { Object m; return map != null && map.TryGetValue(uo, out m) ? m : uo; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			Array a = v as Array;
			if (a != null) {
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList src = (IList)v;
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object o in src) nl.Add(CopyValue(o, map, depth + 1));
				return nl;
			}
			UnityEventBase ev = v as UnityEventBase;
			if (ev != null) return ev.CloneFor(map);
			if (Serial.IsPlainSerializableClass(t) && depth < 10) {
				object n = Serial.NewInstance(t);
				foreach (FieldInfo f in Serial.Fields(t)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}

		static Object CloneAsset(Object original) {
			Type t = original.GetType();
			Object copy;
			if (original is ScriptableObject) {
				copy = (Object)Serial.NewInstance(t);
				CopyFields(original, copy, null);
				copy.name = original.name + "(Clone)";
				EngineCore.RegisterScriptable((ScriptableObject)copy);
				EngineCore.CallMessage(copy, "Awake");
				((ScriptableObject)copy).m_EnableCalled = true;
				EngineCore.CallMessage(copy, "OnEnable");
				return copy;
			}
			copy = (Object)Serial.NewInstance(t);
			for (Type cur = t; cur != null && cur != typeof(Object); cur = cur.BaseType)
				foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) f.SetValue(copy, f.GetValue(original));
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}

	internal static class Filler
	{
		internal const int MaxDepth = 4;
		internal static void Fill(List<Behaviour> created, List<ScriptableObject> sos) {
			List<Behaviour> pool = new List<Behaviour>();
			foreach (Behaviour b in created) if (!b.m_Destroyed) pool.Add(b);
			foreach (Behaviour b in pool) {
				if (!Serial.IsStub(b.GetType())) FillObject(b, b.m_GameObject, pool, 0);
				else FillStub(b);
			}
			foreach (ScriptableObject so in sos) if (!so.m_Destroyed && !Serial.IsStub(so.GetType())) FillObject(so, null, pool, 0);
		}
		internal static void FillObject(object holder, GameObject holderGo, List<Behaviour> pool, int depth) {
			foreach (FieldInfo f in Serial.Fields(holder.GetType())) {
				Type ft = f.FieldType;
				object cur = f.GetValue(holder);
				try {
					if (typeof(Object).IsAssignableFrom(ft)) {
						if (cur != null) continue;
						Object v = MakeFor(ft, f.Name, holderGo, pool, depth);
						if ((object)v != null) f.SetValue(holder, v);
					}
					else if (ft.IsArray) { if (cur == null) f.SetValue(holder, Array.CreateInstance(ft.GetElementType(), 0)); }
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (cur == null) f.SetValue(holder, Activator.CreateInstance(ft)); }
					else if (Serial.IsPlainSerializableClass(ft)) {
						if (cur == null) { cur = Serial.NewInstance(ft); f.SetValue(holder, cur); }
						if (depth < MaxDepth && !(cur is UnityEventBase)) FillObject(cur, holderGo, pool, depth + 1);
					}
				}
				catch (Exception e) { Debug.LogWarning("[engine] fill " + holder.GetType().Name + "." + f.Name + ": " + e.Message); }
			}
		}
		// The references a real scene always gives these uGUI components (the editor sets them up when the object is made).
		static void FillStub(Behaviour b) {
			UnityEngine.UI.ScrollRect sr = b as UnityEngine.UI.ScrollRect;
			if ((object)sr != null && (object)sr.content == null) {
				GameObject vp = new GameObject("Viewport"); vp.m_Transform.SetParent(b.m_GameObject.m_Transform, false);
				GameObject content = new GameObject("Content"); content.m_Transform.SetParent(vp.m_Transform, false);
				sr.viewport = vp.m_Transform; sr.content = content.m_Transform;
			}
			UnityEngine.UI.InputField inf = b as UnityEngine.UI.InputField;
			if ((object)inf != null && (object)inf.textComponent == null) {
				GameObject t = new GameObject("Text"); t.m_Transform.SetParent(b.m_GameObject.m_Transform, false);
				inf.textComponent = t.AddComponent<UnityEngine.UI.Text>();
			}
			UnityEngine.UI.Selectable sel = b as UnityEngine.UI.Selectable;
			if ((object)sel != null && (object)sel.targetGraphic == null) sel.targetGraphic = b.m_GameObject.GetComponent<UnityEngine.UI.Graphic>();
		}
		static Type Concrete(Type t) {
			if (!t.IsAbstract && !t.IsInterface) return t;
			if (t == typeof(UnityEngine.UI.Graphic) || t == typeof(UnityEngine.UI.MaskableGraphic)) return typeof(UnityEngine.UI.Image);
			if (t == typeof(UnityEngine.UI.Selectable)) return typeof(UnityEngine.UI.Button);
			if (t == typeof(Collider2D)) return typeof(BoxCollider2D);
			if (t == typeof(Renderer)) return typeof(SpriteRenderer);
			return null;
		}
		/// <summary>
		/// Unlike Unity, where an unassigned serialized object reference stays null, this stub
		/// fills it. A field of a non-stub component type gets a live behaviour of that type from
		/// the same build. Otherwise it gets a new child GameObject named after the field, holding
		/// a component of the field type or the substitute that Concrete picks. A ScriptableObject
		/// field gets a new instance, and any other field gets a blank instance.
		/// </summary>
		static Object MakeFor(Type ft, string fieldName, GameObject holderGo, List<Behaviour> pool, int depth) {
			if (typeof(Component).IsAssignableFrom(ft)) {
				if (!Serial.IsStub(ft)) foreach (Behaviour b in pool) if (ft.IsInstanceOfType(b) && !b.m_Destroyed) return b;
				if ((object)holderGo == null || depth >= MaxDepth) return null;
				Type ct = Concrete(ft);
				if (ct == null || ct == typeof(Component) || ct == typeof(Behaviour) || ct == typeof(MonoBehaviour)) return null;
				GameObject child = new GameObject(fieldName);
				child.m_Transform.SetParent(holderGo.m_Transform, false);
				if (ct == typeof(Transform) || ct == typeof(RectTransform)) return child.m_Transform;
				Component c = EngineCore.AddComponent(child, ct, true);
				if ((object)c != null && !Serial.IsStub(ct)) FillObject(c, child, pool, depth + 1);
				return c;
			}
			if (ft == typeof(GameObject)) {
				if ((object)holderGo == null) return null;
				GameObject child = new GameObject(fieldName);
				child.m_Transform.SetParent(holderGo.m_Transform, false);
				return child;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(ft)) {
				if (ft.IsAbstract) return null;
				ScriptableObject so = ScriptableObject.CreateInstance(ft);
				if ((object)so != null) so.name = fieldName;
				return so;
			}
			if (ft.IsAbstract || ft == typeof(Object)) return null;
			Object blank = (Object)Serial.NewInstance(ft);
			blank.name = fieldName;
			return blank;
		}
	}
}
