// Stand-in for the Unity engine's Physics2D: gravity, the layer collision matrix and the queries
// (Raycast, OverlapCircle, OverlapArea, OverlapPoint) over enabled colliders of active objects, with
// plain axis-aligned box math. Triggers are seen by queries (queriesHitTriggers is true by default).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Physics2D {
		/// <summary>
		/// Every query here uses this as its default layer mask. Unity's 2D queries default to
		/// DefaultRaycastLayers, which leaves out layer 2 (Ignore Raycast), so colliders on that
		/// layer are found by a default query here but not in Unity.
		/// </summary>
		public const int AllLayers = -1;

		internal static int[] matrix = NewMatrix();

		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		public static bool queriesHitTriggers { get; set; } = true;
		public static bool queriesStartInColliders { get; set; } = true;
		public static bool callbacksOnDisable { get; set; } = true;

		static int[] NewMatrix() {
			int[] m = new int[32];
			for (int i = 0; i < 32; i++) m[i] = -1;
			return m;
		}

		internal static void Reset() {
			matrix = NewMatrix();
			gravity = new Vector2(0f, -9.81f);
			queriesHitTriggers = queriesStartInColliders = callbacksOnDisable = true;
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) throw new ArgumentException("Layer numbers must be between 0 and 31.");
			if (ignore) { matrix[layer1] &= ~(1 << layer2); matrix[layer2] &= ~(1 << layer1); }
			else { matrix[layer1] |= 1 << layer2; matrix[layer2] |= 1 << layer1; }
		}


		internal static bool LayersCollide(int a, int b) { return (matrix[a & 31] & (1 << (b & 31))) != 0; }

		static IEnumerable<Collider2D> Candidates(int layerMask) {
			foreach (Collider2D c in Runtime.colliders) {
				if ((layerMask & (1 << (c.go.layer & 31))) == 0 || (!queriesHitTriggers && c.isTrigger) || !c.Live) continue;
				yield return c;
			}
		}

		// Nearest hit; a ray starting inside (or on the edge of) a collider hits it at distance 0.
		public static RaycastHit2D Raycast(Vector2 o, Vector2 direction, float maxDistance = Mathf.Infinity, int layerMask = AllLayers) {
			Vector2 d = direction.normalized;
			RaycastHit2D best = new RaycastHit2D();
			if (d == Vector2.zero || maxDistance < 0f) return best;
			foreach (Collider2D c in Candidates(layerMask)) {
				Vector2 ctr, h;
				c.Box(out ctr, out h);
				Vector2 min = ctr - h, max = ctr + h;
				float t;
				Vector2 n;
				if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y) {
					if (!queriesStartInColliders) continue;
					t = 0f;
					n = -d;
				} else if (!Slab(o, d, min, max, out t, out n) || t > maxDistance) {
					continue;
				}
				if (best.collider != null && t >= best.distance) continue;
				best = new RaycastHit2D {
					collider = c, distance = t, point = o + d * t, normal = n,
					fraction = float.IsInfinity(maxDistance) ? t : (maxDistance > 0f ? t / maxDistance : 0f)
				};
			}
			return best;
		}

		static bool Slab(Vector2 o, Vector2 d, Vector2 min, Vector2 max, out float tEnter, out Vector2 normal) {
			float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
			normal = Vector2.zero;
			for (int a = 0; a < 2; a++) {
				float oa = o[a], da = d[a], lo = min[a], hi = max[a];
				if (da == 0f) {
					if (oa < lo || oa > hi) { tEnter = 0f; return false; }
					continue;
				}
				float ta = (lo - oa) / da, tb = (hi - oa) / da;
				Vector2 na = Vector2.zero;
				na[a] = da > 0f ? -1f : 1f;
				if (ta > tb) { float s = ta; ta = tb; tb = s; }
				if (ta > t0) { t0 = ta; normal = na; }
				if (tb < t1) t1 = tb;
			}
			tEnter = t0;
			return t0 <= t1 && t0 >= 0f;
		}

		// Touching counts as overlapping for the area and circle queries.
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = AllLayers) {
			List<Collider2D> r = new List<Collider2D>();
			foreach (Collider2D c in Candidates(layerMask)) {
				Vector2 ctr, h;
				c.Box(out ctr, out h);
				float dx = Math.Max(Math.Abs(point.x - ctr.x) - h.x, 0f), dy = Math.Max(Math.Abs(point.y - ctr.y) - h.y, 0f);
				if (dx * dx + dy * dy <= radius * radius) r.Add(c);
			}
			return r.ToArray();
		}

		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = AllLayers) {
			Vector2 min = Vector2.Min(pointA, pointB), max = Vector2.Max(pointA, pointB);
			List<Collider2D> r = new List<Collider2D>();
			foreach (Collider2D c in Candidates(layerMask)) {
				Vector2 ctr, h;
				c.Box(out ctr, out h);
				if (ctr.x - h.x <= max.x && ctr.x + h.x >= min.x && ctr.y - h.y <= max.y && ctr.y + h.y >= min.y) r.Add(c);
			}
			return r.ToArray();
		}
	}
}
