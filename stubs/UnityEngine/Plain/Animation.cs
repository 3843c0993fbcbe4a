// Stand-in for the Unity engine (UnityEngine): plain Animator, Animation and ParticleSystem.
// Nothing moves or is drawn; parameters, speed and play state are kept so they can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private class Store { public Animator Owner; public Dictionary<string, object> Values; }
		private Store mStore;

		// A clone made by Instantiate may still share the original's store: it gets its own copy.
		private Dictionary<string, object> mParameters
		{
			get
			{
				if (mStore == null || mStore.Owner != this)
					mStore = new Store { Owner = this, Values = mStore == null ? new Dictionary<string, object>() : new Dictionary<string, object>(mStore.Values) };
				return mStore.Values;
			}
		}

		public float speed { get; set; } = 1f;
		/// <summary>The state last asked for with Play, or null.</summary>
		public string PlayedState { get; private set; }

		public void SetBool(string name, bool value) { mParameters[name] = value; }
		public void SetFloat(string name, float value) { mParameters[name] = value; }
		public void SetInteger(string name, int value) { mParameters[name] = value; }
		public void SetTrigger(string name) { mParameters[name] = true; }
		public void ResetTrigger(string name) { mParameters[name] = false; }
		public bool GetBool(string name) { object v; return mParameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public float GetFloat(string name) { object v; return mParameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public int GetInteger(string name) { object v; return mParameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
		public void Play(string stateName) { PlayedState = stateName; }
	}

	public class Animation : Behaviour
	{
		/// <summary>How many times Play was called (there are no clips to run).</summary>
		public int PlayCount { get; private set; }

		public bool Play() { PlayCount++; return true; }
		public bool Play(string clipName) { PlayCount++; return true; }
		public void Stop() { }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }

		public void Play() { Play(true); }
		public void Stop() { Stop(true); }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.isPlaying = true;
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.isPlaying = false;
		}

		private ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}
}
