// Stand-in for the Unity engine's Object: names, instance ids, null-equality of destroyed objects,
// Instantiate, deferred Destroy, DontDestroyOnLoad and FindObjectsOfType over the loaded scene.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		[NonSerialized] static int lastId;
		[NonSerialized] internal int instanceId = NextId();
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";

		internal static int NextId() { return ++lastId; }

		public virtual string name { get { return objectName; } set { objectName = value; } }


		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o == null ? IsNull(this) : ReferenceEquals(this, o); }
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null); }
		public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) {
			return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Instantiate(original, null, true, t => { t.position = position; t.rotation = rotation; });
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) {
			return Cloner.Instantiate(original, parent, true, t => { t.position = position; t.rotation = rotation; });
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldSpace) where T : Object {
			return (T)Instantiate((Object)original, parent, worldSpace);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Instantiate((Object)original, position, rotation);
		}

		// Destroyed at the end of the frame (or after t seconds of scaled time).
		public static void Destroy(Object obj, float t = 0f) { Runtime.Destroy(obj, t); }
		/// <summary>
		/// allowDestroyingAssets is ignored here. Unity refuses to destroy an asset unless it is
		/// true and logs an error, but this stub hands every object straight to Runtime.DestroyNow.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { Runtime.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (IsNull(go)) return;
			Transform t = go.transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.dontDestroy = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> r = new List<T>();
			foreach (Object o in Runtime.FindAll(typeof(T), false)) r.Add((T)o);
			return r.ToArray();
		}
	}
}
