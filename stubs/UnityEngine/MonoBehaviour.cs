// Stand-in for the Unity engine's MonoBehaviour: the script base class. Its messages (Awake, Start,
// Update, ...) are found by reflection and called by the frame step; coroutines and Invoke by name.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool enableSent;

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null) return null;
			if (!go.IsLive) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Runtime.StartCoroutine(this, routine, null);
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = Runtime.FindMethod(GetType(), methodName);
			if (m == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine = m.Invoke(this, args) as IEnumerator;
			// An inactive object gives null here without the error that the IEnumerator overload
			// and Unity log.
			if (routine == null || !go.IsLive) return null;
			return Runtime.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { Runtime.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { Runtime.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, c => c.method == methodName); }

		public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { Runtime.invokes.RemoveAll(i => i.owner == (object)this); }
		public void CancelInvoke(string methodName) { Runtime.invokes.RemoveAll(i => i.owner == (object)this && i.method.Name == methodName); }
		public bool IsInvoking() { return Runtime.invokes.Exists(i => i.owner == (object)this); }
		public bool IsInvoking(string methodName) { return Runtime.invokes.Exists(i => i.owner == (object)this && i.method.Name == methodName); }
	}
}
