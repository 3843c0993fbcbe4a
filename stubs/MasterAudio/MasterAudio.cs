// Stand-in for Master Audio (DarkTonic.MasterAudio), the sound package: a device, and sound is not
// seen, so nothing is played or printed. It keeps what was asked (the sounds played, the mute
// state, the playlists' state) for a host or a test to read.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public static class MasterAudio
	{
		/// <summary>How many entries PlayedSounds keeps (the latest).</summary>
		public const int kKeep = 100;

		/// <summary>Names of the latest sounds played, oldest first.</summary>
		public static readonly List<string> PlayedSounds = new List<string>();

		public static bool MixerMuted { get; set; }

		static void Keep(List<string> list, string entry)
		{
			list.Add(entry);
			if (list.Count > kKeep)
				list.RemoveAt(0);
		}

		public static void PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f)
		{
			Keep(PlayedSounds, sType);
		}

		public static void PlaySoundAndForget(string sType)
		{
			PlaySound(sType);
		}

		public static void StopAllOfSound(string sType)
		{
		}

		public static void FadeOutAllOfSound(string sType, float fadeTime)
		{
		}

		public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
		{
		}

		public static void FireCustomEvent(string customEventName, Transform originObject, bool forceRestart)
		{
		}

		public static void MuteEverything()
		{
			MixerMuted = true;
		}

		public static void UnmuteEverything()
		{
			MixerMuted = false;
		}
	}

	/// <summary>A music playlist player placed in the scene; keeps its state.</summary>
	public class PlaylistController : MonoBehaviour
	{
		public enum PlaylistStates { Stopped, Playing }

		public PlaylistStates PlaylistState { get; private set; } = PlaylistStates.Stopped;

		/// <summary>The active controller of that name (its object's name) in the scene, or null.</summary>
		public static PlaylistController InstanceByName(string playlistControllerName)
		{
			foreach (PlaylistController c in Object.FindObjectsOfType<PlaylistController>())
				if (c.name == playlistControllerName)
					return c;
			return null;
		}

		public bool TriggerPlaylistClip(string clipName)
		{
			PlaylistState = PlaylistStates.Playing;
			return true;
		}
	}
}
