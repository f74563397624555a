/*
 * Sends GameAnalytics design events through AnalyticsWrapper for prestige with its multiplier,
 * building improvement levels, new ages and offline time in seconds.
 */
using System;

public static class DinoAnalytics
{
    private const string PRESTIGE_EVENT = "prestige";
    private const string BUIDLING_EVENT = "building_";
    private const string AGE_EVENT = "age_";
    private const string OFFLINE_TIME_EVENT = "offlineTime";

    public static void RegisterResetEvent(float multiplier)
    {
        AnalyticsWrapper.DesignEvent(PRESTIGE_EVENT, multiplier);
    }

    public static void RegisterBuildingLevelEvent(Building building)
    {
        // For a building type named X, the event is "building_X", with the improvement level as
        // its value.
        AnalyticsWrapper.DesignEvent(BUIDLING_EVENT + building.BuildingTypeName, building.ImprovementLevel);
    }

    public static void RegisterNewAgeEvent(Age age)
    {
        AnalyticsWrapper.DesignEvent(AGE_EVENT + age.Name);
    }

    public static void RegisterOfflineTimeEvent(TimeSpan time)
    {
        AnalyticsWrapper.DesignEvent(OFFLINE_TIME_EVENT, (float)time.TotalSeconds);
    }
}
