// Stand-in for Master Audio (DarkTonic.MasterAudio), the sound package: a device, and sound is not
// seen, so nothing is played or printed. It keeps what was asked (the sounds played, the requests,
// the mute state, the playlists' volume and clips) for a host or a test to read.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public static class MasterAudio
	{
		/// <summary>How many entries PlayedSounds and Requests keep (the latest).</summary>
		public const int kKeep = 100;

		/// <summary>Names of the latest sounds played, oldest first.</summary>
		public static readonly List<string> PlayedSounds = new List<string>();
		/// <summary>The latest requests of every kind, e.g. "StopAllOfSound Box_Shake", oldest first.</summary>
		public static readonly List<string> Requests = new List<string>();

		public static bool MixerMuted { get; set; }
		/// <summary>The volume FadeAllPlaylistsToVolume last aimed at.</summary>
		public static float PlaylistsVolume { get; private set; } = 1f;

		static void Keep(List<string> list, string entry)
		{
			list.Add(entry);
			if (list.Count > kKeep)
				list.RemoveAt(0);
		}

		static void Ask(string request)
		{
			Keep(Requests, request);
		}

		public static void PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f)
		{
			Keep(PlayedSounds, sType);
			Ask("PlaySound " + sType);
		}

		public static void PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f)
		{
			PlaySound(sType, volumePercentage, pitch, delaySoundTime);
		}

		public static void StopAllOfSound(string sType)
		{
			Ask("StopAllOfSound " + sType);
		}

		public static void FadeOutAllOfSound(string sType, float fadeTime)
		{
			Ask("FadeOutAllOfSound " + sType);
		}

		public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
		{
			PlaylistsVolume = targetVolume;
			foreach (PlaylistController c in Object.FindObjectsOfType<PlaylistController>())
				c.PlaylistVolume = targetVolume;
			Ask("FadeAllPlaylistsToVolume " + targetVolume);
		}

		public static void FireCustomEvent(string customEventName, Transform originObject, bool forceRestart = false)
		{
			Ask("FireCustomEvent " + customEventName);
		}

		public static void MuteEverything()
		{
			MixerMuted = true;
			Ask("MuteEverything");
		}

		public static void UnmuteEverything()
		{
			MixerMuted = false;
			Ask("UnmuteEverything");
		}
	}

	/// <summary>A music playlist player placed in the scene; keeps its state and clip.</summary>
	public class PlaylistController : MonoBehaviour
	{
		public enum PlaylistStates { NotInScene, Stopped, Playing, Paused, Crossfading }

		/// <summary>The name InstanceByName finds it by; its object's name serves when empty.</summary>
		public string ControllerName;
		public float PlaylistVolume = 1f;

		public PlaylistStates PlaylistState { get; private set; } = PlaylistStates.Stopped;
		public string CurrentClipName { get; private set; }

		/// <summary>The active controller of that name in the scene, or null.</summary>
		public static PlaylistController InstanceByName(string playlistControllerName)
		{
			foreach (PlaylistController c in Object.FindObjectsOfType<PlaylistController>())
				if (c.ControllerName == playlistControllerName || (string.IsNullOrEmpty(c.ControllerName) && c.name == playlistControllerName))
					return c;
			return null;
		}

		public bool TriggerPlaylistClip(string clipName)
		{
			CurrentClipName = clipName;
			PlaylistState = PlaylistStates.Playing;
			return true;
		}
	}
}
