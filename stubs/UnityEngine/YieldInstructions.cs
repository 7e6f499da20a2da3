// Stand-in for the Unity engine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds,
// CustomYieldInstruction and AsyncOperation (what a coroutine may yield).
using System;
using System.Collections;

namespace UnityEngine {
	public class YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal object waitFor;
		internal double resumeAt;
		internal Coroutine child;
		internal bool done;
		internal int lastFrame;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	/// <summary>
	/// Only isDone exists here; Unity's AsyncOperation also has progress, priority,
	/// allowSceneActivation and a completed event.
	/// </summary>
	public class AsyncOperation : YieldInstruction {
		internal bool done;
		public bool isDone { get { return done; } }
	}
}
