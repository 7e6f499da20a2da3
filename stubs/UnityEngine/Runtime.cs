// Stand-in for the Unity engine's player loop internals: the registry of live objects, the script
// life cycle (Awake, OnEnable, Start, OnDisable, OnDestroy), coroutines, Invoke and deferred destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	internal interface IRectComponent {
	}

	internal sealed class ScriptInfo {
		public MethodInfo awake, start, update, fixedUpdate, lateUpdate, onEnable, onDisable, onDestroy;
		public MethodInfo triggerEnter, triggerStay, triggerExit, collisionEnter, collisionStay, collisionExit;
	}

	internal sealed class InvokeCall {
		public MonoBehaviour owner;
		public MethodInfo method;
		public double at;
	}

	internal static class Runtime {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Collider2D> colliders = new List<Collider2D>();
		internal static List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		internal static List<Camera> cameras = new List<Camera>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<InvokeCall> invokes = new List<InvokeCall>();
		static List<Object> pendingDestroy = new List<Object>();
		static List<KeyValuePair<Object, double>> delayedDestroy = new List<KeyValuePair<Object, double>>();
		static Dictionary<Type, ScriptInfo> infos = new Dictionary<Type, ScriptInfo>();
		static Dictionary<MethodInfo, int> paramCounts = new Dictionary<MethodInfo, int>();
		static bool dirty;

		internal static void Clear() {
			objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear(); cameras.Clear();
			coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); delayedDestroy.Clear();
			dirty = false;
		}

		// ---- reflection ----

		internal static MethodInfo FindMethod(Type t, string name) {
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) return m;
				}
			}
			return null;
		}

		internal static ScriptInfo Info(MonoBehaviour mb) {
			Type t = mb.GetType();
			ScriptInfo i;
			if (infos.TryGetValue(t, out i)) return i;
			i = new ScriptInfo {
				awake = FindMethod(t, "Awake"), start = FindMethod(t, "Start"), update = FindMethod(t, "Update"),
				fixedUpdate = FindMethod(t, "FixedUpdate"), lateUpdate = FindMethod(t, "LateUpdate"),
				onEnable = FindMethod(t, "OnEnable"), onDisable = FindMethod(t, "OnDisable"), onDestroy = FindMethod(t, "OnDestroy"),
				triggerEnter = FindMethod(t, "OnTriggerEnter2D"), triggerStay = FindMethod(t, "OnTriggerStay2D"),
				triggerExit = FindMethod(t, "OnTriggerExit2D"), collisionEnter = FindMethod(t, "OnCollisionEnter2D"),
				collisionStay = FindMethod(t, "OnCollisionStay2D"), collisionExit = FindMethod(t, "OnCollisionExit2D")
			};
			infos[t] = i;
			return i;
		}

		internal static object Call(MonoBehaviour mb, MethodInfo m, object arg = null) {
			if (m == null) return null;
			int n;
			if (!paramCounts.TryGetValue(m, out n)) paramCounts[m] = n = m.GetParameters().Length;
			try {
				return m.Invoke(mb, n == 0 ? null : new object[] { arg });
			} catch (TargetInvocationException e) {
				Report(e.InnerException ?? e);
				return null;
			}
		}

		internal static void Report(Exception e) {
			Debug.LogException(e);
			if (Engine.ThrowScriptExceptions) ExceptionDispatchInfo.Capture(e).Throw();
		}

		// Sends a message to every script on the object, enabled or not, as the physics messages do.
		internal static void Send(GameObject go, Func<ScriptInfo, MethodInfo> pick, object arg) {
			if (Object.IsNull(go)) return;
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) Call(mb, pick(Info(mb)), arg);
			}
		}

		// ---- objects and components ----

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void RegisterComponent(Component c) {
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			else if (c is Collider2D col) colliders.Add(col);
			else if (c is Rigidbody2D rb) bodies.Add(rb);
			else if (c is Camera cam) cameras.Add(cam);
		}

		internal static Component AddComponent(GameObject go, Type type) {
			if (Object.IsNull(go)) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed.");
			if (type == typeof(Transform)) return go.tr;
			if (type == typeof(RectTransform)) { MakeRect(go); return go.tr; }
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 }) {
					if (req != null && go.GetComponent(req) == null && !req.IsAbstract) AddComponent(go, req);
				}
			}
			if (typeof(IRectComponent).IsAssignableFrom(type)) MakeRect(go);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			RegisterComponent(c);
			if (c is MonoBehaviour mb && go.IsLive) Wake(mb);
			return c;
		}

		// Replaces the object's Transform by a RectTransform that keeps its values, parent and children.
		internal static void MakeRect(GameObject go) {
			Transform old = go.tr;
			if (old is RectTransform) return;
			RectTransform rt = new RectTransform { go = go, lp = old.lp, lr = old.lr, ls = old.ls };
			rt.parentT = old.parentT;
			if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
			rt.children = old.children;
			foreach (Transform c in rt.children) c.parentT = rt;
			old.children = new List<Transform>();
			old.parentT = null;
			old.destroyed = true;
			go.tr = rt;
			go.components[0] = rt;
			Transform.changes++;
		}

		static void Wake(MonoBehaviour mb) {
			if (!mb.awoken) {
				mb.awoken = true;
				Call(mb, Info(mb).awake);
			}
			if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.go.IsLive) {
				mb.enableSent = true;
				Call(mb, Info(mb).onEnable);
			}
		}

		static void Disable(MonoBehaviour mb) {
			if (mb.enableSent) {
				mb.enableSent = false;
				Call(mb, Info(mb).onDisable);
			}
		}

		// Scripts under go whose objects changed between live (in the scene and active) and not.
		static List<MonoBehaviour> Affected(GameObject go, bool all) {
			List<MonoBehaviour> r = new List<MonoBehaviour>();
			Stack<GameObject> stack = new Stack<GameObject>();
			stack.Push(go);
			while (stack.Count > 0) {
				GameObject g = stack.Pop();
				foreach (Component c in g.components) if (c is MonoBehaviour mb && !mb.destroyed) r.Add(mb);
				for (int i = g.tr.children.Count - 1; i >= 0; i--) {
					GameObject child = g.tr.children[i].go;
					if (all || child.activeFlag) stack.Push(child);
				}
			}
			return r;
		}

		internal static void ActivationChanged(GameObject go, bool live) {
			foreach (MonoBehaviour mb in Affected(go, false)) {
				if (mb.destroyed) continue;
				if (live) {
					if (mb.go.IsLive) Wake(mb);
				} else {
					Disable(mb);
					StopCoroutines(mb, c => true);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b) {
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || mb.destroyed || !mb.go.IsLive) return;
			if (mb.enabled) Wake(mb);
			else Disable(mb);
		}

		internal static List<Object> FindAll(Type type, bool includeAll) {
			List<Object> r = new List<Object>();
			foreach (GameObject go in objects) {
				if (go.destroyed || (!includeAll && !go.IsLive)) continue;
				if (type.IsInstanceOfType(go)) r.Add(go);
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
			}
			if (includeAll) foreach (Object o in Resources.Loaded()) if (type.IsInstanceOfType(o)) r.Add(o);
			return r;
		}

		// ---- destroy ----

		internal static void Destroy(Object obj, float t) {
			if (Object.IsNull(obj)) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
			if (t > 0f) { delayedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t)); return; }
			if (obj is GameObject g) {
				if (g.pendingDestroy) return;
				g.pendingDestroy = true;
			}
			pendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj) {
			if (Object.IsNull(obj)) return;
			if (obj is GameObject g) DestroyObject(g);
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (obj is Component c) DestroyComponent(c);
			else obj.destroyed = true;
			dirty = true;
		}

		static void DestroyObject(GameObject g) {
			List<MonoBehaviour> mbs = Affected(g, true);
			foreach (MonoBehaviour mb in mbs) Disable(mb);
			foreach (MonoBehaviour mb in mbs) {
				if (mb.awoken && !mb.destroyed) Call(mb, Info(mb).onDestroy);
				StopCoroutines(mb, c => true);
				invokes.RemoveAll(i => i.owner == (object)mb);
			}
			if (g.tr.parentT != null) g.tr.parentT.children.Remove(g.tr);
			MarkDestroyed(g);
		}

		static void MarkDestroyed(GameObject g) {
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform t in g.tr.children) MarkDestroyed(t.go);
		}

		static void DestroyComponent(Component c) {
			if (c is MonoBehaviour mb) {
				Disable(mb);
				if (mb.awoken) Call(mb, Info(mb).onDestroy);
				StopCoroutines(mb, x => true);
				invokes.RemoveAll(i => i.owner == (object)mb);
			}
			c.go.components.Remove(c);
			c.destroyed = true;
		}

		internal static void EndOfFrameDestroys() {
			for (int i = delayedDestroy.Count - 1; i >= 0; i--) {
				if (Time.timeD + 1e-9 >= delayedDestroy[i].Value) {
					Destroy(delayedDestroy[i].Key, 0f);
					delayedDestroy.RemoveAt(i);
				}
			}
			for (int pass = 0; pass < 100 && pendingDestroy.Count > 0; pass++) {
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		internal static void Compact() {
			if (!dirty) return;
			dirty = false;
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(o => o.destroyed);
			colliders.RemoveAll(o => o.destroyed);
			bodies.RemoveAll(o => o.destroyed);
			cameras.RemoveAll(o => o.destroyed);
		}

		// ---- frame phases ----

		internal static void RunStarts() {
			for (int pass = 0; pass < 20; pass++) {
				bool any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray()) {
					if (mb.started || !mb.awoken || mb.destroyed || !mb.enabled || !mb.go.IsLive) continue;
					mb.started = any = true;
					if (Call(mb, Info(mb).start) is IEnumerator e && mb.go.IsLive) StartCoroutine(mb, e, "Start");
				}
				if (!any) break;
			}
		}

		internal static void CallAll(Func<ScriptInfo, MethodInfo> pick) {
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (!mb.started || mb.destroyed || !mb.enabled || !mb.go.IsLive) continue;
				MethodInfo m = pick(Info(mb));
				if (m != null) Call(mb, m);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method) {
			Coroutine co = new Coroutine { owner = mb, routine = routine, method = method };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co) {
			co.lastFrame = Time.frameCount;
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				co.done = true;
				Report(e);
				return;
			}
			if (!more || co.done) { co.done = true; return; }
			object y = co.routine.Current;
			co.waitFor = y;
			co.child = null;
			if (y is WaitForSeconds w) co.resumeAt = Time.timeD + w.seconds;
			else if (y is IEnumerator e && !(y is CustomYieldInstruction)) co.waitFor = co.child = StartCoroutine(co.owner, e, null);
		}

		static bool Ready(Coroutine co) {
			object y = co.waitFor;
			if (y == null) return true;
			if (y is WaitForSeconds) return Time.timeD + 1e-9 >= co.resumeAt;
			if (y is Coroutine c) return c.done;
			if (y is AsyncOperation a) return a.isDone;
			if (y is CustomYieldInstruction ci) return !ci.keepWaiting;
			return true;
		}

		internal static void StepCoroutines() {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done || co.lastFrame >= Time.frameCount) continue;
				if (Object.IsNull(co.owner) || !co.owner.go.IsLive) { co.done = true; continue; }
				if (Ready(co)) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.owner == (object)mb && !co.done && which(co)) Stop(co);
			}
		}

		static void Stop(Coroutine co) {
			co.done = true;
			if (co.child != null) Stop(co.child);
		}

		// ---- invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string name, float time) {
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) {
				Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			invokes.Add(new InvokeCall { owner = mb, method = m, at = Time.timeD + time });
		}

		internal static void RunInvokes() {
			foreach (InvokeCall inv in invokes.ToArray()) {
				if (!invokes.Contains(inv)) continue;
				if (Object.IsNull(inv.owner)) { invokes.Remove(inv); continue; }
				if (!inv.owner.go.IsLive || Time.timeD + 1e-9 < inv.at) continue;
				invokes.Remove(inv);
				Call(inv.owner, inv.method);
			}
		}
	}
}
