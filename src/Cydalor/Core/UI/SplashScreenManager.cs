/*
 * Plays its splash screens one after another. All of them are deactivated first, then each one is
 * activated and its Run is awaited. Every screen except the last is deactivated after its run, so
 * with three screens only the third stays shown. An empty list ends at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cydalor.Core.UI
{
	public class SplashScreenManager : MonoBehaviour
	{
		public static SplashScreenManager Main;
		
		public List<SplashScreen> splashScreens = new List<SplashScreen>();

		private void Awake()
		{
			Main = this;
		}

		public IEnumerator RunSplashScreens()
		{
			foreach(var splash in splashScreens)
			{
				splash.gameObject.SetActive(false);
			}

			for(int ii = 0; ii < splashScreens.Count; ii++)
			{
				SplashScreen screen = splashScreens[ii];
				screen.gameObject.SetActive(true);
				yield return StartCoroutine(screen.Run());

				if(ii < splashScreens.Count - 1)
					screen.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Stops the splash runs, which belong to this manager, and each splash's progress bar.
		/// </summary>
		public void StopAll()
		{
			StopAllCoroutines();
			foreach(SplashScreen splashScreen in splashScreens)
			{
				splashScreen.StopAllCoroutines();
			}
		}
	}
}
