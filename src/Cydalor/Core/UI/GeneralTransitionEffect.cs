/*
 * A transition effect with no animation. Play and PlayInstant both just set the GameObject active
 * or inactive from enabled, whatever the direction, and the reported duration is zero.
 */
using System;
using UnityEngine;

namespace Cydalor.Core.UI
{
	[System.Serializable]
	public class GeneralTransitionEffect : UITransitionEffect
	{
		public bool enabled = true;
		
		public override void Play(GameObject gameObject, UITransitionDirection dir)
		{
			gameObject.SetActive(enabled);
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
			return 0;
		}
	}
}
