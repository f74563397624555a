namespace Achievements
{
    /// <summary>
    /// The names are also the suffixes of the store achievement ids.
    /// </summary>
    public enum AchievementType
    {
        BuildWorkplace1,
        BuildWorkplace2,
        BuildWorkplace3,
        BuildWorkplace4,
        BuildWorkplace5,
        BuildWorkplace6,
        BuildWorkplace7,
        BuildWorkplace8,
        BuildWorkplace9,
        BuildWorkplace10,
        UnlockAncient,
        UnlockMiddle,
        UnlockIndustrial,
        UnlockModern,
        UnlockSpace,
        ReachTheMoon,
        Prestige,
        UnlockAllDinosaurs,
        Count
    }
}
