// Stand-in for the Spine runtime (Spine, Spine.Unity), skeleton animation: nothing is drawn; the
// animation state keeps the animation on each track and its time scale.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class TrackEntry
	{
		public string AnimationName;
		public bool Loop;
	}

	public class AnimationState
	{
		readonly Dictionary<int, TrackEntry> mCurrent = new Dictionary<int, TrackEntry>();

		public float TimeScale = 1f;

		/// <summary>Plays the animation on the track now.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry { AnimationName = animationName, Loop = loop };
			mCurrent[trackIndex] = entry;
			return entry;
		}

		/// <summary>Queues the animation after the track's current one (plays at once on an empty track).</summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			if (!mCurrent.ContainsKey(trackIndex))
				return SetAnimation(trackIndex, animationName, loop);
			return new TrackEntry { AnimationName = animationName, Loop = loop };
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry entry;
			return mCurrent.TryGetValue(trackIndex, out entry) ? entry : null;
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		[System.NonSerialized]
		Spine.AnimationState mState;   // made on first use, so every copy has its own

		public Spine.AnimationState state
		{
			get
			{
				if (mState == null)
					mState = new Spine.AnimationState();
				return mState;
			}
		}

		public Spine.AnimationState AnimationState { get { return state; } }
	}
}
