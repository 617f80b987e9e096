// Stand-in for UnityEngine.Coroutine and the yield instructions (the engine is not here): a coroutine is a stack of
// IEnumerators stepped by StandInEngine; what it yields decides when it goes on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	/// <summary>A background operation; one made with new is already done (yielding it waits one frame).</summary>
	public class AsyncOperation
	{
		public AsyncOperation() { isDone = true; }
		internal AsyncOperation(bool done) { isDone = done; }

		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitFor;
		float resumeAt;
		int waitFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		/// <summary>True when the thing last yielded lets it go on (endOfFrame: the end-of-frame pass is running).</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			if (waitFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount <= waitFrame) return false;
			switch (waitFor)
			{
				case WaitForSeconds _: return Time.time >= resumeAt;
				case AsyncOperation op: return op.isDone;
				case WWW www: return www.isDone;
				case Coroutine co: return co.done;
				default: return true;
			}
		}

		/// <summary>Runs the routine to its next yield (into nested routines) or its end.</summary>
		internal void Step()
		{
			while (!done)
			{
				if (stack.Count == 0) { done = true; return; }
				IEnumerator e = stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); done = true; return; }
				if (done) return;
				if (!moved) { stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waitFor = y;
				waitFrame = Time.frameCount;
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
		}
	}
}
