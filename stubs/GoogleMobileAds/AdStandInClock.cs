// Stand-in helper for the ad network SDKs (GoogleMobileAds and AdinCube): a hidden driver that lets
// ad loads and shows take a moment of game time. It lives on a DontDestroyOnLoad GameObject made on
// first use, and is made again when it has been destroyed (for example by an engine reset).
using System;
using System.Collections.Generic;
using UnityEngine;

internal class AdStandInClock : MonoBehaviour
{
	/// <summary>Seconds of game time an ad takes to load, and that a shown ad stays on screen.</summary>
	internal const float Moment = 1f;

	private class Pending
	{
		public float Left;
		public Action Run;
	}

	private static AdStandInClock sDriver;
	private static readonly List<Pending> sPending = new List<Pending>();

	internal static void After(float seconds, Action run)
	{
		if (sDriver == null)
		{
			GameObject go = new GameObject("AdStandInClock");
			DontDestroyOnLoad(go);
			sDriver = go.AddComponent<AdStandInClock>();
		}
		sPending.Add(new Pending { Left = seconds, Run = run });
	}

	private void Update()
	{
		float dt = Time.deltaTime;
		foreach (Pending p in sPending.ToArray())
		{
			p.Left -= dt;
			if (p.Left > 0f)
				continue;
			sPending.Remove(p);
			try
			{
				p.Run();
			}
			catch (Exception e)
			{
				// The SDK calls back into the game; a fault there is logged and the other ads go on.
				Debug.LogError(e.ToString());
			}
		}
	}
}
