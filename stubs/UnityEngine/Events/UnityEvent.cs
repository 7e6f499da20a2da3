// Stand-in for the Unity engine's UnityEvent and UnityEvent<T0>: a list of listeners called by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase {
		internal List<Delegate> listeners = new List<Delegate>();


		// Copy for Instantiate: the same listeners, with targets inside the copied objects remapped.
		internal UnityEventBase CloneWith(Func<Delegate, Delegate> remap) {
			UnityEventBase copy = (UnityEventBase)MemberwiseClone();
			copy.listeners = new List<Delegate>();
			foreach (Delegate d in listeners) copy.listeners.Add(remap(d));
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void Invoke() {
			foreach (Delegate d in listeners.ToArray()) ((UnityAction)d)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void Invoke(T0 arg0) {
			foreach (Delegate d in listeners.ToArray()) ((UnityAction<T0>)d)(arg0);
		}
	}
}
