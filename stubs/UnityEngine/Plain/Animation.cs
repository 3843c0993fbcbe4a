// Stand-in for the Unity engine (UnityEngine): plain Animator, Animation and ParticleSystem.
// Nothing moves or is drawn; the Animator keeps the parameters and speed that are set.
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

		public void SetBool(string name, bool value) { mParameters[name] = value; }
		public void SetFloat(string name, float value) { mParameters[name] = value; }
	}

	public class Animation : Behaviour
	{
		public bool Play() { return true; }
	}

	public class ParticleSystem : Component
	{
		public void Play(bool withChildren) { }

		public void Stop(bool withChildren) { }
	}
}
