/*
 * A frame-driven timer that runs actions after a delay, once or repeatedly. ScheduleAction puts
 * new handles in a deferred list. Each Update first moves those handles into the active list, then
 * fires every due handle and removes those whose Trigger reports done. Scheduling with a key that
 * is already in use modifies the existing handle instead of adding another. Main points at the
 * last Scheduler to run Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cydalor.Core
{
	public class Scheduler : MonoBehaviour
	{
		public static Scheduler				Main;

		private List<ScheduleHandle>		mScheduleHandles		= new List<ScheduleHandle>();
		private List<ScheduleHandle>		mDeferredScheduleHandleInsertions	= new List<ScheduleHandle>();
		
		public void Awake()
		{
			Main = this;
		}
		
		public ScheduleHandle GetHandleWithKey(string key)
		{
			// A null key can never be found, so every keyless call makes a new handle.
			if(key == null)
				return null;
			
			// Handles scheduled this frame are still waiting in the deferred list.
			Predicate<ScheduleHandle> hasKey = delegate(ScheduleHandle x) { return x.Settings.key != null && x.Settings.key.Equals(key); };
			return mScheduleHandles.Find(hasKey) ?? mDeferredScheduleHandleInsertions.Find(hasKey);
		}

		public ScheduleHandle ScheduleAction(Action action, TimeSpan time)
		{
			return ScheduleAction(action, time, null);
		}
		
		public ScheduleHandle ScheduleAction(Action action, TimeSpan time, ScheduleSettings settings)
		{
			return _ScheduleAction(action, DateTime.Now, time, settings);
		}

		public ScheduleHandle ScheduleAction(Action action, DateTime time)
		{
			return ScheduleAction(action, time, null);
		}

		/// <summary>
		/// A DateTime is turned into a delay from now. A repeat needs a fixed interval, so a
		/// repeating schedule is refused and null is returned.
		/// </summary>
		public ScheduleHandle ScheduleAction(Action action, DateTime time, ScheduleSettings settings)
		{
			if(settings != null && settings.repeating)
			{
				Debug.LogError("Cannot schedule repeating action with DateTime. Use TimeSpan overload");
				return null;
			}
			
			return ScheduleAction(action, time - DateTime.Now, settings);
		}
		
		private ScheduleHandle _ScheduleAction(Action action, DateTime scheduledTime, TimeSpan triggerTimespan, ScheduleSettings settings)
		{
			if(settings == null)
				settings = new ScheduleSettings();

			ScheduleHandle handle = GetHandleWithKey(settings.key);

			if(handle == null)
			{
				handle = new ScheduleHandle(action, scheduledTime, triggerTimespan, settings);
				mDeferredScheduleHandleInsertions.Add(handle);
			}
			else
			{
				handle.Modify(action, scheduledTime, triggerTimespan, settings);
			}

			return handle;
		}
		
		private void Update()
		{
			if(mDeferredScheduleHandleInsertions.Count > 0)
			{
				// Actions may schedule more work while the loop below runs. Holding new handles in
				// a separate list until the next frame avoids changing the list inside its
				// foreach.
				mScheduleHandles.AddRange(mDeferredScheduleHandleInsertions);
				mDeferredScheduleHandleInsertions.Clear();
			}
			
			List<ScheduleHandle> needsToBeRemoved = new List<ScheduleHandle>();

			foreach(ScheduleHandle scheduledHandle in mScheduleHandles)
			{
				if(scheduledHandle.ShouldTrigger())
				{
					if(scheduledHandle.Trigger())
					{
						needsToBeRemoved.Add(scheduledHandle);
					}
				}
			}

			// The list is rebuilt after the loop, not during it, for the same reason.
			mScheduleHandles = mScheduleHandles.Except(needsToBeRemoved).ToList();
		}
	}
}
