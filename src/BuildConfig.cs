/*
 * Holds global build flags as static fields. SetBuildProfile records the profile and overwrites
 * the five flags, and the trial flag is only set and read through its own accessors.
 */
using System;
using System.Diagnostics;

/// <summary>
/// Build config settings.
/// </summary>
[Serializable]
public class BuildConfig
{
	public static bool DebugStatsEnabled = false;
	public static bool DebugDrawEnabled = false;
	public static bool LoggingEnabled;
	public static bool DebugMenuEnabled = false;
	public static bool ReportingEnabled = false;

	public static BuildProfile Profile;
	private static bool _isTrial = false;

	public static void SetIsTrial(bool trial)
	{
		BuildConfig._isTrial = trial;
	}

	public static bool IsTrial()
	{
		return BuildConfig._isTrial;
	}
	
	// using the profile, dynamically change this config
	public static void SetBuildProfile(BuildProfile profile)
	{
		Profile = profile;

		// Debug and Release assign identical values, with logging on and everything else off. Any
		// other profile value leaves the flags as they were.
		switch (profile)
		{
			case BuildProfile.Debug:
			{
				// Debug Config
				DebugStatsEnabled = false;
				DebugDrawEnabled = false;
				LoggingEnabled = true;
				DebugMenuEnabled = false;
				ReportingEnabled = false;
				break;
			}
			case BuildProfile.Release:
			{
				// Release Config
				DebugStatsEnabled = false;
				DebugDrawEnabled = false;
				LoggingEnabled = true;
				DebugMenuEnabled = false;
				ReportingEnabled = false;
				break;
			}
		}
	}
}
