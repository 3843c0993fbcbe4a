/*
 * Holds one scheduled action and decides when it fires and whether it stays scheduled.
 * ShouldTrigger compares the clock with the last fire time plus the interval. Trigger runs the
 * action and returns true once the handle is finished and should be dropped. Modify resets the
 * timing and the fire count in place.
 */
using System;

namespace Cydalor.Core
{
	public class ScheduleHandle
	{
		public Action			TriggerAction;
		public DateTime			ScheduledTime;
		public DateTime			ModifiedTime;
		public TimeSpan			TriggerTimeSpan;
		public ScheduleSettings	Settings;
		public int				FireCount;

		private DateTime	mLastFiredTime;
		private bool		mModified;

		public ScheduleHandle(Action aAction, DateTime aScheduledTime, TimeSpan aTriggerTimeSpan, ScheduleSettings aSettings)
		{
			TriggerAction = aAction;
			TriggerTimeSpan = aTriggerTimeSpan; 
			ScheduledTime = aScheduledTime;
			ModifiedTime = aScheduledTime;
			mLastFiredTime = aScheduledTime;
			Settings = aSettings;
			FireCount = 0;
			mModified = false;
		}

		public void Modify(Action aAction, DateTime aModifiedTime, TimeSpan aTriggerTimeSpan, ScheduleSettings aSettings)
		{
			TriggerAction = aAction;
			TriggerTimeSpan = aTriggerTimeSpan;
			Settings = aSettings;
			ModifiedTime = aModifiedTime;
			FireCount = 0;
			mLastFiredTime = aModifiedTime;
			mModified = true;
		}

		public bool ShouldTrigger()
		{
			DateTime now = DateTime.Now;
			// Before the first fire, the base is the scheduled or modified time, so the first fire
			// comes one interval after scheduling.
			DateTime fireTime = mLastFiredTime + TriggerTimeSpan;

			if(now.CompareTo(fireTime) >= 0)
				return true;

			return false;
		}
		
		public bool Trigger()
		{
			mLastFiredTime = DateTime.Now;
			FireCount++;
			// Only a Modify made by the action itself keeps the handle.
			mModified = false;
			TriggerAction();

			if(mModified)
			{
				mModified = false;
				return false;
			}

			// A repeatCount of zero or less repeats forever. With a repeatCount of 3, fires one
			// and two keep the handle and the third returns true.
			if(Settings.repeating)
			{
				if(Settings.repeatCount <= 0 || FireCount < Settings.repeatCount)
					return false;
			}

			return true;
		}
	}
}
