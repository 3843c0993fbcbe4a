// Stand-in for the Spine runtime (Spine, Spine.Unity), skeleton animation: nothing is drawn; the
// animation state keeps the animation on each track, the ones queued after it, and its time scale.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class TrackEntry
	{
		public string AnimationName;
		public bool Loop;
		public float Delay;
	}

	public class AnimationState
	{
		readonly Dictionary<int, TrackEntry> mCurrent = new Dictionary<int, TrackEntry>();
		readonly Dictionary<int, List<TrackEntry>> mQueued = new Dictionary<int, List<TrackEntry>>();

		public float TimeScale = 1f;

		/// <summary>Plays the animation on the track now, dropping what was queued there.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry { AnimationName = animationName, Loop = loop };
			mCurrent[trackIndex] = entry;
			mQueued.Remove(trackIndex);
			return entry;
		}

		/// <summary>Queues the animation after the track's current one (plays at once on an empty track).</summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			if (!mCurrent.ContainsKey(trackIndex))
				return SetAnimation(trackIndex, animationName, loop);
			TrackEntry entry = new TrackEntry { AnimationName = animationName, Loop = loop, Delay = delay };
			if (!mQueued.ContainsKey(trackIndex))
				mQueued[trackIndex] = new List<TrackEntry>();
			mQueued[trackIndex].Add(entry);
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry entry;
			return mCurrent.TryGetValue(trackIndex, out entry) ? entry : null;
		}

		/// <summary>The animations queued on the track, in order.</summary>
		public IList<TrackEntry> GetQueued(int trackIndex)
		{
			List<TrackEntry> list;
			return mQueued.TryGetValue(trackIndex, out list) ? list : new List<TrackEntry>();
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

		/// <summary>The animation on track 0 (empty when none); setting it plays it looping.</summary>
		public string AnimationName
		{
			get
			{
				Spine.TrackEntry entry = state.GetCurrent(0);
				return entry == null ? string.Empty : entry.AnimationName;
			}
			set { state.SetAnimation(0, value, true); }
		}
	}
}
