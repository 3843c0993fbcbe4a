/*
 * Serializable reward and level-requirement records set in the inspector. Also declares event
 * payloads for oil consumed, carrying the change and the running total, and for a new level.
 */
using System;
using Cydalor.Core;

[Serializable]
public class PlayerReward {
    public enum RewardType
    {
        NewPlayer,
        OldPlayer,
        Oil,
    };

    public RewardType type;
    public UnlockablePlayer player;
    public int amount;
}

//---------------------------------------------------------------

[Serializable]
public class PlayerLevelRequirements
{
    public float OilRequired;
}

//---------------------------------------------------------------

public class OilConsumedEvent : Cydalor.Core.Event.EventHelper<OilConsumedEvent>
{
    public float Delta;
    public float Total;
}
public class LeveledUpEvent : Cydalor.Core.Event.EventHelper<LeveledUpEvent>
{
    public int NewLevel;
}
