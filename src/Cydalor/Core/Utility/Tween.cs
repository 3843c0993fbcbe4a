using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cydalor.Core.Utility
{
	/// <summary>
	/// A move of one GameObject over Duration seconds of game time, shaped by Easing.Ease.
	/// Serializable, so menus hold one set up in their fields and play it on any object.
	/// </summary>
	[Serializable]
	public class Tween
	{
		internal enum TweenProperty
		{
			Position,
			LocalPosition,
		}

		[SerializeField] private TweenProperty mProperty = TweenProperty.LocalPosition;
		/// <summary>
		/// The end value, or the change from the start value when mIsRelative.
		/// </summary>
		[SerializeField] private Vector3 mValue = Vector3.zero;
		[SerializeField] private bool mIsRelative = true;
		[SerializeField] private EaseType mEase = EaseType.Linear;
		public float Duration = 0f;

		public Tween Copy()
		{
			return (Tween)MemberwiseClone();
		}

		public TweenHandle Play(GameObject gameObject)
		{
			Transform t = gameObject.transform;
			Vector3 start = mProperty == TweenProperty.Position ? t.position : t.localPosition;
			Vector3 end = mIsRelative ? start + mValue : mValue;
			return TweenDriver.Run(new TweenHandle(t, mProperty, start, end, Duration, mEase));
		}

		public static TweenHandle MoveTo(GameObject gameObject, Vector3 position, float duration, EaseType easeType, bool isLocal = false)
		{
			Tween tween = new Tween { mProperty = isLocal ? TweenProperty.LocalPosition : TweenProperty.Position, mValue = position, mIsRelative = false, mEase = easeType, Duration = duration };
			return tween.Play(gameObject);
		}

		public static TweenHandle MoveBy(GameObject gameObject, Vector3 delta, float duration, EaseType easeType, bool isLocal = false)
		{
			Tween tween = new Tween { mProperty = isLocal ? TweenProperty.LocalPosition : TweenProperty.Position, mValue = delta, mIsRelative = true, mEase = easeType, Duration = duration };
			return tween.Play(gameObject);
		}

		internal static void Write(Transform t, TweenProperty property, Vector3 value)
		{
			if (property == TweenProperty.Position)
			{
				t.position = value;
			}
			else
			{
				t.localPosition = value;
			}
		}
	}

	/// <summary>
	/// A playing Tween. Completes once (OnComplete callbacks run then, or at once when added after);
	/// Cancel stops it where it is without completing.
	/// </summary>
	public class TweenHandle
	{
		private readonly Transform mTarget;
		private readonly Tween.TweenProperty mProperty;
		private readonly Vector3 mStart;
		private readonly Vector3 mEnd;
		private readonly float mDuration;
		private readonly EaseType mEase;
		private float mTime = 0f;
		private bool mCompleted = false;
		private bool mCancelled = false;
		private Action mOnComplete;

		internal TweenHandle(Transform target, Tween.TweenProperty property, Vector3 start, Vector3 end, float duration, EaseType ease)
		{
			mTarget = target;
			mProperty = property;
			mStart = start;
			mEnd = end;
			mDuration = duration;
			mEase = ease;
		}

		private bool IsDone { get { return mCompleted || mCancelled; } }

		public TweenHandle OnComplete(Action onComplete)
		{
			if (mCompleted)
			{
				onComplete();
			}
			else if (!mCancelled)
			{
				mOnComplete += onComplete;
			}
			return this;
		}

		public void Cancel()
		{
			mCancelled = true;
			mOnComplete = null;
		}

		/// <summary>
		/// Coroutine that ends when the tween has completed or been cancelled.
		/// </summary>
		public IEnumerator Wait()
		{
			while (!IsDone)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Advances by deltaTime; false once the handle is done.
		/// </summary>
		internal bool Advance(float deltaTime)
		{
			if (IsDone)
			{
				return false;
			}
			if (mTarget == null)
			{
				Cancel();
				return false;
			}

			mTime += deltaTime;
			if (mTime >= mDuration)
			{
				Tween.Write(mTarget, mProperty, mEnd);
				mCompleted = true;
				Action callback = mOnComplete;
				mOnComplete = null;
				if (callback != null)
				{
					callback();
				}
				return false;
			}

			float f = Easing.Ease(0f, 1f, mDuration, mTime, mEase);
			Tween.Write(mTarget, mProperty, mStart + (mEnd - mStart) * f);
			return true;
		}
	}

	/// <summary>
	/// Hidden object that advances every playing TweenHandle once a frame.
	/// </summary>
	internal class TweenDriver : MonoBehaviour
	{
		private static TweenDriver sDriver;
		private readonly List<TweenHandle> mHandles = new List<TweenHandle>();

		internal static TweenHandle Run(TweenHandle handle)
		{
			// A zero duration jumps to the end at once, so OnComplete added afterwards runs at once.
			if (!handle.Advance(0f))
			{
				return handle;
			}
			if (sDriver == null)
			{
				GameObject go = new GameObject("TweenDriver");
				DontDestroyOnLoad(go);
				sDriver = go.AddComponent<TweenDriver>();
			}
			sDriver.mHandles.Add(handle);
			return handle;
		}

		void Update()
		{
			float dt = Time.deltaTime;
			List<TweenHandle> handles = new List<TweenHandle>(mHandles);
			mHandles.Clear();
			foreach (TweenHandle handle in handles)
			{
				if (handle.Advance(dt))
				{
					mHandles.Add(handle);
				}
			}
		}
	}
}
