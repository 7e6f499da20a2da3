// Stand-in for the Unity engine's Transform: the hierarchy and local/world position, rotation and scale.
// World position is parent.position + localPosition: a parent's rotation and scale are kept as values
// and do not rotate or scale the positions of its children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		// Bumped by every change of any transform, so cached world boxes know when to recompute.
		[NonSerialized] internal static int changes;
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;

		public Vector3 localPosition { get { return lp; } set { lp = value; changes++; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; changes++; } }
		public Vector3 localScale { get { return ls; } set { ls = value; changes++; } }

		public Vector3 position {
			get { return parentT == null ? lp : parentT.position + lp; }
			set { lp = parentT == null ? value : value - parentT.position; changes++; }
		}
		public Quaternion rotation {
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; changes++; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale {
			get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); }
		}
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, null) || p.destroyed) p = null;
			if (p == parentT) return;
			if (p != null && (p == this || p.IsChildOf(this))) {
				Debug.LogError("Transform.SetParent: cannot parent " + name + " under its own child");
				return;
			}
			bool was = go.IsLive;
			Vector3 wp = position, wsc = lossyScale;
			Quaternion wr = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			changes++;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(ps.x != 0 ? wsc.x / ps.x : wsc.x, ps.y != 0 ? wsc.y / ps.y : wsc.y, ps.z != 0 ? wsc.z / ps.z : wsc.z);
			}
			bool now = go.IsLive;
			if (was != now) Runtime.ActivationChanged(go, now);
		}

		public void DetachChildren() {
			foreach (Transform c in children.ToArray()) c.SetParent(null, true);
		}

		public bool IsChildOf(Transform p) {
			for (Transform t = this; t != null; t = t.parentT) if (t == p) return true;
			return false;
		}

		// Enumerates a copy, so children may be reparented or destroyed while iterating.
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
