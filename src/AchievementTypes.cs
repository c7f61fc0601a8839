/// <summary>
/// The values are the indexes into the achievements list, 0 to TotalAchievements - 1.
/// </summary>
public enum AchievementTypes
{
    FINISH_REIGN1,
    FINISH_REIGN2,
    FINISH_REIGN3,
    FINISH_REIGN1_PERFECT,
    FINISH_REIGN2_PERFECT,
    FINISH_REIGN3_PERFECT,
    FINISH_5_MISSIONS,
    FINISH_10_MISSIONS,
    FINISH_20_MISSIONS,
    FINISH_30_MISSIONS,
    REACH_LEVEL_15,
    BUY_5_ITEMS,
    BUY_10_ITEMS,
    BUY_25_ITEMS,
    USE_PEGASUS_15_TIMES,
    USE_PEGASUS_30_TIMES,
    USE_PEGASUS_50_TIMES,
    WIN_GRUNT,
    WIN_TITAN,
    WIN_GRUNT_3_TIMES_3_MEDALS,
    WIN_TITAN_3_TIMES_3_MEDALS
}
