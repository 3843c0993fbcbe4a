/*
 * A transition effect driven by the GameObject's ParticleSystem. Play starts or stops the
 * particles and their children according to enabled, PlayInstant only sets the object active or
 * inactive, and GetDuration reports the configured duration.
 */
using System;
using UnityEngine;

namespace Cydalor.Core.UI
{
	[System.Serializable]
	public class ParticleTransitionEffect : UITransitionEffect
	{
		public bool enabled = false;
		public float duration = 1.0f;

		public override void Play(GameObject gameObject, UITransitionDirection dir)
		{
			var particles = gameObject.GetComponent<ParticleSystem>();
			if(enabled)
			{
				particles.Play(true);
			}
			else
			{
				particles.Stop(true);
			}
		}
		public override void PlayInstant(GameObject gameObject, UITransitionDirection dir)
		{
			gameObject.SetActive(enabled);
		}
		public override void Stop(GameObject gameObject)
		{
		}
		public override float GetDuration()
		{
			return duration;
		}
	}
}
