using System;
using UnityEngine;

[Serializable]
public class BuildVersion {

	public static int Major = 1;
	public static int Minor = 0;
	public static int Patch = 0;
	public static int Build = 0;

	public static string BuildId ()
	{
		return Major + "." + Minor + "." + Patch + "." + Build;
	}

	public static void InitializeFromFile (string filename) 
	{
		// The resource must exist as a TextAsset. Otherwise textAsset is null and reading .text
		// throws.
		TextAsset textAsset = Resources.Load (filename) as TextAsset;
		Initialize (textAsset.text);
	}

	public static void Initialize (string versionString) 
	{
		var versionSplit = versionString.Split(new char[]{'.'});
		Major = int.Parse (versionSplit[0]);
		Minor = int.Parse (versionSplit[1]);
		Patch = int.Parse (versionSplit[2]);
		Build = int.Parse (versionSplit[3]);
	}
}
