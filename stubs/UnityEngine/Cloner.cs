// Stand-in for the Unity engine's Instantiate: a deep copy of a GameObject and its children with all
// components. Copied fields: for scripts the public and [SerializeField] ones, for engine components
// their whole state. References into the copied hierarchy are remapped to the copies; other
// references are kept. The copy's scripts get Awake once the whole copy is built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine {
	internal static class Cloner {
		static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Action<Transform> place) {
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) {
				// Any other Object is copied shallow with MemberwiseClone, so lists and arrays in
				// it stay shared with the original, unlike Unity, which copies its serialized
				// data.
				Object copy = (Object)CloneMemberwise(original);
				copy.instanceId = Object.NextId();
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map)) {
				if (kv.Key is Component sc) CopyFields(sc, kv.Value, map);
			}
			if (parent != null) root.tr.SetParent(parent, worldStays);
			place?.Invoke(root.tr);
			List<GameObject> built = new List<GameObject>();
			foreach (object v in map.Values) if (v is GameObject g) built.Add(g);
			foreach (GameObject g in built) g.building = false;
			if (root.IsLive) Runtime.ActivationChanged(root, true);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map) {
			GameObject dst = new GameObject(src.name, src.tr is RectTransform, false, true);
			dst.layer = src.layer;
			dst.tag = src.tag;
			dst.activeFlag = src.activeFlag;
			map[src] = dst;
			map[src.tr] = dst.tr;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = dst;
				dst.components.Add(copy);
				Runtime.RegisterComponent(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.tr.children) {
				GameObject cc = CopyTree(child.go, map);
				cc.tr.parentT = dst.tr;
				dst.tr.children.Add(cc.tr);
			}
			return dst;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static FieldInfo[] Fields(Type type) {
			FieldInfo[] r;
			if (fieldCache.TryGetValue(type, out r)) return r;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!engine && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.IsInitOnly)) continue;
					list.Add(f);
				}
			}
			fieldCache[type] = r = list.ToArray();
			return r;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map, 0));
		}

		static object Remap(object v, Dictionary<object, object> map, int depth) {
			if (v == null) return null;
			object mapped;
			if (v is Object uo) return map.TryGetValue(uo, out mapped) ? mapped : uo;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			// Plain delegates are carried over, rebound to copied targets. Unity does not
			// serialize delegates, so there the copy's field keeps its initializer.
			if (v is Delegate d) return RemapDelegate(d, map);
			if (v is UnityEventBase ev) return ev.CloneWith(x => RemapDelegate(x, map));
			if (v is Array a) {
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map, depth), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(Remap(e, map, depth));
				return nl;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && depth < 10 && !typeof(IEnumerable).IsAssignableFrom(t)) {
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				foreach (FieldInfo f in Fields(t)) f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1));
				return copy;
			}
			// A Dictionary, or a class without [Serializable], is shared with the original here.
			// Unity does not serialize such a field, so the copy keeps its own initializer value.
			return v;
		}

		static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map) {
			if (d == null) return null;
			Delegate result = null;
			foreach (Delegate part in d.GetInvocationList()) {
				object target;
				Delegate p = part;
				if (part.Target != null && map.TryGetValue(part.Target, out target)) p = Delegate.CreateDelegate(part.GetType(), target, part.Method);
				result = Delegate.Combine(result, p);
			}
			return result;
		}

		static object CloneMemberwise(object o) {
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
		}
	}
}
