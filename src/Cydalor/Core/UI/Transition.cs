/*
 * Effects that a UI state applies to a GameObject. The base class does nothing and reports zero
 * duration. The sprite-swap effect sets a named tk2dSprite sprite at once. The tween effect runs a
 * Tween and tracks running ones so Stop can cancel them. Callers use GetDuration to know how long
 * to wait after Play.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Cydalor.Core.Utility;
using SubjectNerd.Utilities;

namespace Cydalor.Core.UI
{
	public class UITransitionEffect
	{
		public virtual void Play(GameObject gameObject, UITransitionDirection dir) {}
		public virtual void PlayInstant(GameObject gameObject, UITransitionDirection dir) {}
		public virtual void Stop(GameObject gameObject) {}
		public virtual float GetDuration(){ return 0; }
	}

	[Serializable]
	public class SpriteSwapTransitionEffect : UITransitionEffect
	{
		public string spriteName;

		public override void Play(GameObject gameObject, UITransitionDirection dir)
		{
			var sprite = gameObject.GetComponent<tk2dSprite>();
			if(sprite != null)
				sprite.SetSprite(spriteName);
		}

		public override void PlayInstant(GameObject gameObject, UITransitionDirection dir)
		{
			var sprite = gameObject.GetComponent<tk2dSprite>();
			if(sprite != null)
				sprite.SetSprite(spriteName);
		}

		public override void Stop(GameObject gameObject)
		{
		}

		public override float GetDuration()
		{
			return 0;
		}
	}

	[Serializable]
	public class TweenTransitionEffect : UITransitionEffect
	{
		public Tween tween;

		/// <summary>
		/// Running tween handles keyed by GameObject instance ID, so one effect can drive several
		/// objects. A second Play on the same object replaces its handle, and completion removes
		/// the entry.
		/// </summary>
		Dictionary<int, TweenHandle> mTweenHandles = new Dictionary<int, TweenHandle>();

		public override void Play(GameObject gameObject, UITransitionDirection dir)
		{
			if(tween != null && gameObject != null)
				mTweenHandles[gameObject.GetInstanceID()] = tween.Play(gameObject).OnComplete(() => {
					mTweenHandles.Remove(gameObject.GetInstanceID());
				});
		}

		public override void PlayInstant(GameObject gameObject, UITransitionDirection dir)
		{
			if(tween != null && gameObject != null)
			{
				// Plays a zero-duration copy so the shared tween keeps its configured duration;
				// this handle is not stored, so Stop cannot cancel it.
				var copy = tween.Copy();
				copy.Duration = 0.0f;
				copy.Play(gameObject).OnComplete(() => {
					mTweenHandles.Remove(gameObject.GetInstanceID());
				});
			}
		}

		public override void Stop(GameObject gameObject)
		{
			if(mTweenHandles.ContainsKey(gameObject.GetInstanceID()))
			{
				mTweenHandles[gameObject.GetInstanceID()].Cancel();
				mTweenHandles.Remove(gameObject.GetInstanceID());
			}
		}

		public override float GetDuration()
		{
			if(tween != null)
				return tween.Duration;

			return 0;
		}
	}
}
