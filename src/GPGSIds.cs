/// <summary>
/// Maps readable names to the string identifiers of one leaderboard and the oil-collecting
/// achievements, so callers use constants instead of literal ids. Going by their names, the nine
/// achievement entries cover thresholds from 50 to 5000. They are listed in no particular order, so
/// a lookup by threshold must go by name and not by position.
/// </summary>
public static class GPGSIds
{
    public const string achievement_collect_500_l_of_oil = "ACHIEVEMENT_COLLECT_500_ID";
    public const string leaderboard_oil_hunt_leaderboard = "LEADERBOARD_OIL_HUNT_ID";
    public const string achievement_collect_75_l_of_oil = "ACHIEVEMENT_COLLECT_75_ID";
    public const string achievement_collect_2000_l_of_oil = "ACHIEVEMENT_COLLECT_2000_ID";
    public const string achievement_collect_5000_l_of_oil = "ACHIEVEMENT_COLLECT_5000_ID";
    public const string achievement_collect_225_l_of_oil = "ACHIEVEMENT_COLLECT_225_ID";
    public const string achievement_collect_150_l_of_oil = "ACHIEVEMENT_COLLECT_150_ID";
    public const string achievement_collect_300_l_of_oil = "ACHIEVEMENT_COLLECT_300_ID";
    public const string achievement_collect_50_l_of_oil = "ACHIEVEMENT_COLLECT_50_ID";
    public const string achievement_collect_400_l_of_oil = "ACHIEVEMENT_COLLECT_400_ID";
}
