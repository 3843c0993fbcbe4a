/*
 * One entry of a transition: a state name, which effect to use, an optional delay, and the
 * GameObjects it is playing on, so Stop can reach them. Play is a coroutine that waits Delay,
 * starts the effect and, for non-instant plays, waits the effect's duration.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Cydalor.Core.UI
{
	[Serializable]
	public class UIState
	{
		public string StateName;
		public UITransitionType TransitionType;
		public SpriteSwapTransitionEffect mSpriteSwapTransitionEffect;
		public TweenTransitionEffect mTweenTransitionEffect;
		public GeneralTransitionEffect mGeneralTransitionEffect;
		public ParticleTransitionEffect mParticleTransitionEffect;
		public float Delay;

		List<GameObject> playingGameObjects = new List<GameObject>();

		/// <summary>
		/// Only the effect matching TransitionType is used and the other fields are ignored; an
		/// unmatched type yields null, so Play ends at once.
		/// </summary>
		UITransitionEffect GetTransitionEffect()
		{
			switch(TransitionType)
			{
				case UITransitionType.Tween:
					return mTweenTransitionEffect;
				case UITransitionType.SpriteSwap:
					return mSpriteSwapTransitionEffect;
				case UITransitionType.General:
					return mGeneralTransitionEffect;
				case UITransitionType.Particle:
					return mParticleTransitionEffect;
			}

			return null;
		}
		
		public IEnumerator Play(GameObject gameObject, UITransitionDirection dir, bool instant)
		{
			var transitionEffect = GetTransitionEffect();
			if(transitionEffect == null)
				yield break;

			playingGameObjects.Add(gameObject);

			// Delay applies even to instant plays. With Delay 0.5 and a one-second tween, the
			// coroutine ends after about 1.5 s.
			if(Delay > Mathf.Epsilon)
				yield return new WaitForSeconds(Delay);
				
			if(instant)
				transitionEffect.PlayInstant(gameObject, dir);
			else
			{
				transitionEffect.Play(gameObject, dir);

				if(transitionEffect.GetDuration() > Mathf.Epsilon)
					yield return new WaitForSeconds(transitionEffect.GetDuration());
			}

			playingGameObjects.Remove(gameObject);
		}
		
		public void Stop()
		{
			var transitionEffect = GetTransitionEffect();

			foreach(var gameObject in playingGameObjects)
			{
				if(transitionEffect != null)
					transitionEffect.Stop(gameObject);
			}

			playingGameObjects.Clear();
		}
	}
}
