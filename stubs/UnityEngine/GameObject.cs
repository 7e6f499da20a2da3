// Stand-in for the Unity engine's GameObject: name, layer, tag, active state and the component list.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal Transform tr;
		[NonSerialized] internal bool activeFlag = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool building;
		[NonSerialized] internal bool dontDestroy;
		[NonSerialized] internal bool pendingDestroy;
		int layerIndex;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false, false, false) { }
		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, false, false) {
			foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		internal GameObject(string name, bool rect, bool asset, bool building) {
			this.name = name;
			isAsset = asset;
			this.building = building;
			tr = rect ? new RectTransform() : new Transform();
			tr.go = this;
			components.Add(tr);
			Runtime.Register(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Unity rejects a layer outside 0 to 31 with an error, but this stub stores any int;
		/// Physics2D then keeps only the low five bits with &amp; 31.
		/// </summary>
		public int layer { get { return layerIndex; } set { layerIndex = value; } }
		/// <summary>
		/// Unity throws when the tag is not defined in the project's tag list, but this stub
		/// accepts and stores any string.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value; } }
		public bool CompareTag(string t) { return tagName == t; }
		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy {
			get {
				for (GameObject g = this; ; g = g.tr.parentT.go) {
					if (!g.activeFlag) return false;
					if (g.tr.parentT == null) return true;
				}
			}
		}

		// In the scene, active in the hierarchy, not destroyed and not part of a prefab asset.
		internal bool IsLive {
			get {
				for (GameObject g = this; ; g = g.tr.parentT.go) {
					if (!g.activeFlag || g.building || g.destroyed) return false;
					if (g.tr.parentT == null) return !g.isAsset;
				}
			}
		}

		internal GameObject Root {
			get { Transform t = tr; while (t.parentT != null) t = t.parentT; return t.go; }
		}

		public void SetActive(bool value) {
			if (activeFlag == value) return;
			bool was = IsLive;
			activeFlag = value;
			bool now = IsLive;
			if (was != now) Runtime.ActivationChanged(this, now);
		}

		public T AddComponent<T>() where T : Component { return (T)Runtime.AddComponent(this, typeof(T)); }
		public Component AddComponent(Type type) { return Runtime.AddComponent(this, type); }

		public T GetComponent<T>() {
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() {
			List<T> r = new List<T>();
			foreach (Component c in components) if (c is T t && !c.destroyed) r.Add(t);
			return r.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> r = new List<T>();
			Collect(this, includeInactive, r);
			return r.ToArray();
		}
		static void Collect<T>(GameObject g, bool includeInactive, List<T> r) {
			if (!includeInactive && !g.activeFlag) return;
			foreach (Component c in g.components) if (c is T t && !c.destroyed) r.Add(t);
			foreach (Transform child in g.tr.children) Collect(child.go, includeInactive, r);
		}
	}
}
