// Stand-in for the Unity engine's 2D physics simulation, in its plainest form. Each fixed step every
// active dynamic body gets gravity, is pushed out of solid colliders it overlaps, then moves along x
// and along y, stopping at the first solid collider in the way (that velocity component becomes 0).
// Solid: enabled, not a trigger, not the body's own, of a layer that collides with the body
// collider's layer. Contacts give OnCollisionEnter2D/Stay2D/Exit2D; overlapping pairs where one side
// is a trigger (touching does not count) give OnTriggerEnter2D/Stay2D/Exit2D.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	internal static class PhysicsStep {
		const float Eps = 1e-4f;

		sealed class Shape {
			public Collider2D c;
			public Rigidbody2D owner;
			public Vector2 min, max;
			public PlatformEffector2D eff;
		}

		sealed class Contact {
			public Collider2D self, other;
			public Vector2 normal, point, relVel;
		}

		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
		static Dictionary<long, Collider2D[]> triggers = new Dictionary<long, Collider2D[]>();

		internal static void Reset() { contacts.Clear(); triggers.Clear(); }

		static long Key(Collider2D a, Collider2D b) {
			int x = Math.Min(a.instanceId, b.instanceId), y = Math.Max(a.instanceId, b.instanceId);
			return ((long)x << 32) | (uint)y;
		}

		static List<Shape> Shapes() {
			List<Shape> r = new List<Shape>();
			Dictionary<GameObject, Rigidbody2D> bodyOf = new Dictionary<GameObject, Rigidbody2D>();
			foreach (Rigidbody2D b in Runtime.bodies) if (!b.destroyed && !bodyOf.ContainsKey(b.go)) bodyOf[b.go] = b;
			foreach (Collider2D c in Runtime.colliders) {
				if (!c.Live) continue;
				Rigidbody2D rb = null;
				if (bodyOf.Count > 0) for (Transform t = c.go.tr; t != null && !bodyOf.TryGetValue(t.go, out rb); t = t.parentT) { }
				if (rb != null && !rb.simulated) continue;
				Shape s = new Shape { c = c, owner = rb };
				Measure(s);
				if (c.usedByEffector) {
					s.eff = c.GetComponent<PlatformEffector2D>();
					if (s.eff != null && !s.eff.enabled) s.eff = null;
				}
				r.Add(s);
			}
			return r;
		}

		static void Measure(Shape s) {
			Vector2 ctr, h;
			s.c.Box(out ctr, out h);
			s.min = ctr - h;
			s.max = ctr + h;
		}

		static bool OneWay(Shape s, int layer) {
			return s.eff != null && (!s.eff.useColliderMask || (s.eff.colliderMask & (1 << layer)) != 0);
		}

		internal static void Step(float dt) {
			List<Shape> shapes = Shapes();
			Dictionary<long, Contact> now = new Dictionary<long, Contact>();
			// Bodies are moved one after another in list order. Each one sees the positions the
			// earlier ones reached in this step, because their shapes are measured again after
			// they move. Unity's solver resolves all bodies of a step together, so stacks and
			// chains of touching bodies can settle differently.
			foreach (Rigidbody2D rb in Runtime.bodies.ToArray()) {
				if (!rb.Live || rb.bodyType == RigidbodyType2D.Static) continue;
				Vector3 p3 = rb.transform.position;
				Vector2 start = p3, pos = p3, v = rb.velocity;
				if (rb.bodyType == RigidbodyType2D.Dynamic) {
					v += Physics2D.gravity * rb.gravityScale * dt;
					if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
					if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
					List<Shape> mine = new List<Shape>();
					List<Vector2> relMin = new List<Vector2>(), relMax = new List<Vector2>();
					foreach (Shape s in shapes) {
						if (s.owner != rb || s.c.isTrigger) continue;
						Vector2 ctr, h;
						s.c.Box(p3, out ctr, out h);
						mine.Add(s);
						relMin.Add(ctr - h);
						relMax.Add(ctr + h);
					}
					if (mine.Count > 0) {
						List<Shape> near = Near(rb, shapes, pos, relMin, relMax, v * dt);
						PushOut(rb, mine, relMin, relMax, near, ref pos, ref v, now);
						Move(rb, 0, v.x * dt, mine, relMin, relMax, near, ref pos, ref v, now);
						Move(rb, 1, v.y * dt, mine, relMin, relMax, near, ref pos, ref v, now);
					} else {
						pos += v * dt;
					}
				} else {
					pos += v * dt;
				}
				// Only position and velocity change here. Unity also turns dynamic bodies, through
				// angular velocity and torque from contacts, unless rotation is frozen; this step
				// never rotates a body.
				rb.velocity = v;
				if (!pos.Equals(start)) {
					rb.transform.position = new Vector3(pos.x, pos.y, p3.z);
					foreach (Shape s in shapes) if (s.owner == rb) Measure(s);
				}
			}
			SendContacts(now);
			SendTriggers();
		}

		// Solid shapes of other owners within reach of the body's move this step.
		static List<Shape> Near(Rigidbody2D rb, List<Shape> shapes, Vector2 pos, List<Vector2> relMin, List<Vector2> relMax, Vector2 move) {
			Vector2 min = relMin[0], max = relMax[0];
			for (int i = 1; i < relMin.Count; i++) { min = Vector2.Min(min, relMin[i]); max = Vector2.Max(max, relMax[i]); }
			Vector2 reach = new Vector2(Math.Abs(move.x), Math.Abs(move.y)) + new Vector2(1f, 1f);
			min = pos + min - reach;
			max = pos + max + reach;
			List<Shape> r = new List<Shape>();
			foreach (Shape s in shapes) {
				if (s.owner == rb || s.c.isTrigger) continue;
				if (s.min.x <= max.x && s.max.x >= min.x && s.min.y <= max.y && s.max.y >= min.y) r.Add(s);
			}
			return r;
		}

		// Something moved into the body by transform: push the body out along the shallowest axis.
		static void PushOut(Rigidbody2D rb, List<Shape> mine, List<Vector2> relMin, List<Vector2> relMax, List<Shape> shapes, ref Vector2 pos, ref Vector2 v, Dictionary<long, Contact> now) {
			for (int i = 0; i < mine.Count; i++) {
				int layer = mine[i].c.go.layer;
				foreach (Shape s in shapes) {
					if (s.owner == rb || s.c.isTrigger || OneWay(s, layer) || !Physics2D.LayersCollide(layer, s.c.go.layer)) continue;
					Vector2 bmin = pos + relMin[i], bmax = pos + relMax[i];
					float ox = Math.Min(bmax.x - s.min.x, s.max.x - bmin.x), oy = Math.Min(bmax.y - s.min.y, s.max.y - bmin.y);
					if (ox <= Eps || oy <= Eps) continue;
					Vector2 n, point;
					Vector2 relVel = v;
					if (ox < oy) {
						bool left = bmin.x + bmax.x < s.min.x + s.max.x;
						n = new Vector2(left ? -1f : 1f, 0f);
						pos.x = left ? s.min.x - relMax[i].x : s.max.x - relMin[i].x;
						if (v.x * n.x < 0f) v.x = 0f;
						point = new Vector2(left ? s.min.x : s.max.x, (Math.Max(bmin.y, s.min.y) + Math.Min(bmax.y, s.max.y)) / 2f);
					} else {
						bool below = bmin.y + bmax.y < s.min.y + s.max.y;
						n = new Vector2(0f, below ? -1f : 1f);
						pos.y = below ? s.min.y - relMax[i].y : s.max.y - relMin[i].y;
						if (v.y * n.y < 0f) v.y = 0f;
						point = new Vector2((Math.Max(bmin.x, s.min.x) + Math.Min(bmax.x, s.max.x)) / 2f, below ? s.min.y : s.max.y);
					}
					AddContact(now, mine[i].c, s.c, n, point, relVel);
				}
			}
		}

		static void Move(Rigidbody2D rb, int a, float delta, List<Shape> mine, List<Vector2> relMin, List<Vector2> relMax, List<Shape> shapes, ref Vector2 pos, ref Vector2 v, Dictionary<long, Contact> now) {
			if (delta == 0f) return;
			int o = 1 - a;
			float best = Math.Abs(delta);
			List<KeyValuePair<int, Shape>> hits = new List<KeyValuePair<int, Shape>>();
			Vector2 move = Vector2.zero;
			move[a] = delta;
			for (int i = 0; i < mine.Count; i++) {
				int layer = mine[i].c.go.layer;
				Vector2 bmin = pos + relMin[i], bmax = pos + relMax[i];
				foreach (Shape s in shapes) {
					if (s.owner == rb || s.c.isTrigger || !Physics2D.LayersCollide(layer, s.c.go.layer)) continue;
					if (!(bmin[o] < s.max[o] - Eps && bmax[o] > s.min[o] + Eps)) continue;
					float gap;
					if (delta > 0f) {
						if (bmax[a] > s.min[a] + Eps) continue;
						gap = Math.Max(0f, s.min[a] - bmax[a]);
					} else {
						if (bmin[a] < s.max[a] - Eps) continue;
						gap = Math.Max(0f, bmin[a] - s.max[a]);
					}
					if (gap > best + Eps) continue;
					if (OneWay(s, layer) && !BlockedOneWay(s, bmin, bmax, move)) continue;
					if (gap < best - Eps) { best = gap; hits.Clear(); }
					hits.Add(new KeyValuePair<int, Shape>(i, s));
				}
			}
			if (hits.Count == 0) { pos[a] += delta; return; }
			int first = hits[0].Key;
			Shape wall = hits[0].Value;
			pos[a] = delta > 0f ? wall.min[a] - relMax[first][a] : wall.max[a] - relMin[first][a];
			Vector2 relVel = v;
			// Unity resolves an impact with mass, friction and bounciness, and moves the other
			// dynamic body too. Here the velocity on this axis is simply zeroed, so nothing
			// bounces or slides with friction, and a dynamic body that is hit is not pushed.
			v[a] = 0f;
			foreach (KeyValuePair<int, Shape> hit in hits) {
				Shape s = hit.Value;
				Vector2 bmin = pos + relMin[hit.Key], bmax = pos + relMax[hit.Key];
				Vector2 n = Vector2.zero, point = Vector2.zero;
				n[a] = delta > 0f ? -1f : 1f;
				point[a] = delta > 0f ? s.min[a] : s.max[a];
				point[o] = (Math.Max(bmin[o], s.min[o]) + Math.Min(bmax[o], s.max[o])) / 2f;
				AddContact(now, mine[hit.Key].c, s.c, n, point, relVel);
			}
		}

		// A one-way platform blocks a move against its up, by a body that was entirely on its up side.
		static bool BlockedOneWay(Shape s, Vector2 bmin, Vector2 bmax, Vector2 move) {
			Vector2 up = s.eff.Up;
			if (Vector2.Dot(move, up) >= 0f) return false;
			float bc = Vector2.Dot((bmin + bmax) / 2f, up), bh = (bmax.x - bmin.x) / 2f * Math.Abs(up.x) + (bmax.y - bmin.y) / 2f * Math.Abs(up.y);
			float sc = Vector2.Dot((s.min + s.max) / 2f, up), sh = (s.max.x - s.min.x) / 2f * Math.Abs(up.x) + (s.max.y - s.min.y) / 2f * Math.Abs(up.y);
			return bc - bh >= sc + sh - Eps;
		}

		static void AddContact(Dictionary<long, Contact> now, Collider2D self, Collider2D other, Vector2 n, Vector2 point, Vector2 relVel) {
			long key = Key(self, other);
			if (!now.ContainsKey(key)) now[key] = new Contact { self = self, other = other, normal = n, point = point, relVel = relVel };
		}

		static void SendContacts(Dictionary<long, Contact> now) {
			Dictionary<long, Contact> prev = contacts;
			contacts = now;
			foreach (KeyValuePair<long, Contact> kv in prev) if (!now.ContainsKey(kv.Key)) SendCollision(kv.Value, i => i.collisionExit, false);
			foreach (KeyValuePair<long, Contact> kv in now) {
				if (prev.ContainsKey(kv.Key)) SendCollision(kv.Value, i => i.collisionStay, true);
				else SendCollision(kv.Value, i => i.collisionEnter, true);
			}
		}

		static void SendCollision(Contact c, Func<ScriptInfo, System.Reflection.MethodInfo> pick, bool withPoints) {
			Collision2D toSelf = new Collision2D { other = c.other, self = c.self, relVel = -c.relVel, points = new ContactPoint2D[0] };
			Collision2D toOther = new Collision2D { other = c.self, self = c.other, relVel = c.relVel, points = new ContactPoint2D[0] };
			if (withPoints) {
				toSelf.points = new[] { new ContactPoint2D { point = c.point, normal = c.normal, collider = c.other, otherCollider = c.self } };
				toOther.points = new[] { new ContactPoint2D { point = c.point, normal = -c.normal, collider = c.self, otherCollider = c.other } };
			}
			SendTo(c.self, pick, toSelf);
			SendTo(c.other, pick, toOther);
		}

		// To the scripts on the collider's object and, for a body's child collider, on the body's object.
		static void SendTo(Collider2D c, Func<ScriptInfo, System.Reflection.MethodInfo> pick, object arg) {
			if (c.destroyed) return;
			Runtime.Send(c.go, pick, arg);
			Rigidbody2D rb = c.attachedRigidbody;
			if (rb != null && rb.go != c.go) Runtime.Send(rb.go, pick, arg);
		}

		static void SendTriggers() {
			List<Shape> shapes = Shapes();
			Dictionary<long, Collider2D[]> now = new Dictionary<long, Collider2D[]>();
			foreach (Shape s in shapes) {
				if (s.owner == null) continue;
				foreach (Shape o in shapes) {
					if (o.owner == s.owner || (!s.c.isTrigger && !o.c.isTrigger)) continue;
					if (!Physics2D.LayersCollide(s.c.go.layer, o.c.go.layer)) continue;
					if (s.min.x < o.max.x && s.max.x > o.min.x && s.min.y < o.max.y && s.max.y > o.min.y) {
						long key = Key(s.c, o.c);
						if (!now.ContainsKey(key)) now[key] = new[] { s.c, o.c };
					}
				}
			}
			Dictionary<long, Collider2D[]> prev = triggers;
			triggers = now;
			foreach (KeyValuePair<long, Collider2D[]> kv in prev) {
				if (!now.ContainsKey(kv.Key)) SendTrigger(kv.Value, i => i.triggerExit);
			}
			foreach (KeyValuePair<long, Collider2D[]> kv in now) {
				SendTrigger(kv.Value, prev.ContainsKey(kv.Key) ? (Func<ScriptInfo, System.Reflection.MethodInfo>)(i => i.triggerStay) : i => i.triggerEnter);
			}
		}

		static void SendTrigger(Collider2D[] pair, Func<ScriptInfo, System.Reflection.MethodInfo> pick) {
			SendTo(pair[0], pick, pair[1]);
			SendTo(pair[1], pick, pair[0]);
		}
	}
}
