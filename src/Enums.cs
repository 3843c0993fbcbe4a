/*
 * Shared enums for platforms, build profiles, score kinds, level themes, block spawn ends and tile
 * flags; the FlipX, FlipY and Rot90 values are distinct bits that can be combined with OR.
 */
using System;

[Flags]
public enum AppPlatform
{
	NONE = 0,
	iOS = 1,
	WinPhone = 2,
	Android = 3,
};

internal enum BlockSpawnLocation
{
	Beginning,
	End
}

public enum BuildProfile
{
    Debug,
    Release
};

public enum ScoreType
{
	Current,
	BestEver,
	BestToday
}

public enum Theme
{
    Any,
	Dirt,
	Sand,
	Snow,
	Forest,
	Beach,
	Swamp,
	Moon,
    Jungle,
    Sea,
}

public enum TopScoreType
{
	Daily,
	AllTime
}

[Flags]
public enum tk2dTileFlags
{
	None = 0,
	FlipX = 0x1000000,
	FlipY = 0x2000000,
	Rot90 = 0x4000000
}
