// Stand-in for the Unity engine (UnityEngine): coroutines and what they may yield (null = next frame, WaitForSeconds in game time,
// WaitForEndOfFrame, a Coroutine or a nested IEnumerator to wait for, a CustomYieldInstruction).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Waits while keepWaiting is true, asked once a frame.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Other }
		internal MonoBehaviour mOwner;
		internal string mName;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal bool mDone;
		internal Wait mWait;
		internal int mResumeFrame;
		internal double mResumeTime;
		internal List<Coroutine> mWaiters;
		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> sAll = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
			if (Object.Dead(owner) || owner.mGameObject.mIsAsset || !owner.mGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (Object.Dead(owner) ? "null" : owner.name) + "' is inactive!");
				return null;
			}
			var c = new Coroutine { mOwner = owner, mName = name };
			c.mStack.Push(routine);
			sAll.Add(c);
			Advance(c);
			return c;
		}

		/// <summary>Runs the coroutine to its next yield.</summary>
		static void Advance(Coroutine c)
		{
			while (!c.mDone)
			{
				IEnumerator top = c.mStack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, c.mOwner); Finish(c); return; }
				if (c.mDone) return;
				if (!moved)
				{
					c.mStack.Pop();
					if (c.mStack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				if (y is Coroutine other)
				{
					if (other.mDone) continue;
					c.mWait = Coroutine.Wait.Other;
					(other.mWaiters = other.mWaiters ?? new List<Coroutine>()).Add(c);
					return;
				}
				if (y is IEnumerator nested) { c.mStack.Push(nested); continue; }
				c.mResumeFrame = World.Frame + 1;
				if (y is WaitForSeconds w) { c.mWait = Coroutine.Wait.Seconds; c.mResumeTime = Time.sTime + w.mSeconds; }
				else if (y is WaitForEndOfFrame) { c.mWait = Coroutine.Wait.EndOfFrame; c.mResumeFrame = World.Frame; }
				else c.mWait = Coroutine.Wait.Frame;
				return;
			}
		}

		/// <summary>Ends it and resumes at once whatever waited for it.</summary>
		static void Finish(Coroutine c)
		{
			c.mDone = true;
			if (c.mWaiters == null) return;
			var waiters = c.mWaiters;
			c.mWaiters = null;
			foreach (var w in waiters) if (!w.mDone) Advance(w);
		}

		/// <summary>Stops them; a coroutine that waited for a stopped one goes on in the next pass.</summary>
		internal static void Stop(Predicate<Coroutine> which)
		{
			var stopped = sAll.FindAll(c => !c.mDone && which(c));
			foreach (var c in stopped) c.mDone = true;
			foreach (var c in stopped)
			{
				if (c.mWaiters == null) continue;
				foreach (var w in c.mWaiters) if (!w.mDone) { w.mWait = Coroutine.Wait.Frame; w.mResumeFrame = World.Frame; }
				c.mWaiters = null;
			}
			sAll.RemoveAll(c => c.mDone);
		}

		/// <summary>Resumes the coroutines whose wait is over (after Update, or at the end of the frame).</summary>
		internal static void Tick(bool endOfFrame)
		{
			foreach (var c in sAll.ToArray())
			{
				if (c.mDone || World.Frame < c.mResumeFrame) continue;
				bool due = endOfFrame
					? c.mWait == Coroutine.Wait.EndOfFrame
					: c.mWait == Coroutine.Wait.Frame || (c.mWait == Coroutine.Wait.Seconds && Time.sTime + 1e-6 >= c.mResumeTime);
				if (due) Advance(c);
			}
			sAll.RemoveAll(c => c.mDone);
		}

		internal static void Clear() { foreach (var c in sAll) c.mDone = true; sAll.Clear(); }
	}
}
