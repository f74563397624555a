/*
 * Plans local notifications by running a copy of the incremental state forward to fixed future
 * moments. Setup hooks SetupNotifications into LocalNotifications.Registers, which ReScheduleAll
 * calls with a fresh registry. An ad-boost end notice comes first when more than five minutes of
 * boost remain. Each slot in TimesForNotifications then advances the copy to that moment and adds
 * at most one message: the next age once all remaining techs of the current age are affordable
 * together, a newly buyable building, or the first dino.
 */
using Pomelo.Notifications;
using System;
using System.Linq;

public class NotificationsByTimeSlots
{
    /// <summary>
    /// Offsets from now in ascending order, which the lastUpdate skip below relies on.
    /// </summary>
    public static TimeSpan[] TimesForNotifications = new TimeSpan[]
    {
        TimeSpan.FromHours(1),
        TimeSpan.FromHours(24),
        TimeSpan.FromDays(7)
    };

    // times before this index will be hidden if something unlocked
    // also timers before this index will not generate unlocked building
    static int ShortTermNotificationBoundary = 1;

    /// <summary>
    /// Removing before adding keeps repeated Setup calls from registering the handler twice.
    /// </summary>
    public static void Setup()
    {
        LocalNotifications.Registers -= SetupNotifications;
        LocalNotifications.Registers += SetupNotifications;
    }

    private static void SetupNotifications(LocalNotificationsRegistry registry)
    {
        // The simulation advances this cloned state rather than Game.Instance.Incremental.
        IncrementalState curState = Game.Instance.Incremental.Clone();

        // Seconds already simulated; each Update call advances only by the gap since the previous
        // one.
        double lastUpdate = 0;

        // remember unlocked buildings to show only new buildings
        var unlockedBuildings = new System.Collections.Generic.List<BuildingType>();

        bool dinoUnlocked = false;
        bool ageUnlocked = false;


        // Ad boost
        int notificationIndex = 0;
        // With more than 300 seconds of boost left, the copy is advanced to the boost's end, a
        // notice is set for that moment, and the short-term slots are skipped.
        if (SaveManager.Current.AdBoostSeconds > TimeSpan.FromMinutes(5).TotalSeconds)
        {
            double adBoost = SaveManager.Current.AdBoostSeconds;
            // With 1200 seconds of boost this is Update(1200, 1200), after which lastUpdate is
            // 1200.
            curState.Update(adBoost - lastUpdate, SaveManager.Current.AdBoostSeconds - lastUpdate);
            lastUpdate += adBoost;

            registry.Add(new NotificationConfig { Time = DateTime.Now + TimeSpan.FromSeconds(SaveManager.Current.AdBoostSeconds), Message = I2.Loc.ScriptLocalization.NotificationAdBoostEnd });

            notificationIndex = ShortTermNotificationBoundary;
        }

        // look for notifications further along the line
        while (notificationIndex < TimesForNotifications.Length)
        {
            var time = TimesForNotifications[notificationIndex];
            // are we dealing with a short term timer?
            bool shortTerm = notificationIndex < ShortTermNotificationBoundary;

            notificationIndex++;


            double totalSeconds = time.TotalSeconds;
            // Slots already covered by the boost are skipped; a 30-hour boost makes lastUpdate
            // 108000, so the 24-hour slot at 86400 is passed over.
            if (totalSeconds < lastUpdate)
            {
                continue;
            }
            curState.Update(totalSeconds - lastUpdate, SaveManager.Current.AdBoostSeconds - lastUpdate);
            lastUpdate = totalSeconds;

            bool newNotificationStep = false;

            // we havent unlocked any new building, 
            // though we could now afford some buildings
            if (!ageUnlocked && !newNotificationStep)
            {
                Age lastAge = curState.LastUnlockedAge();

                // One running total per currency, indexed by the currency's int value.
                var upgradeCostSummary = new IncrementalAmount[Enum.GetValues(typeof(IncrementalCurrency)).Length];

                foreach (var tech in ResourceList<Tech, Techs>.List)
                {
                    if (tech.Age != lastAge.Name)
                    {
                        continue;
                    }

                    // Only techs of the last unlocked age that the copy has not yet unlocked add
                    // to the totals.
                    if (!curState.IsTechUnlocked(tech.Name))
                    {
                        var cost = curState.GetPrice(tech.IncrementalUpgrade);
                        var index = (int)cost.Currency;
                        upgradeCostSummary[index] = new IncrementalAmount(cost.Currency, upgradeCostSummary[index].Amount + cost.Amount);
                    }
                }

                bool canAffordTechUnlock = true;
                foreach (var upgradeCost in upgradeCostSummary)
                {
                    if (!curState.CanAfford(upgradeCost))
                    {
                        canAffordTechUnlock = false;
                    }
                }

                // Needs every total affordable and a following age to exist; ageUnlocked then
                // stops this check in later slots.
                if (canAffordTechUnlock)
                {
                    if (curState.NextAge() != null)
                    {
                        ageUnlocked = true;
                        newNotificationStep = true;

                        registry.Add(new NotificationConfig { Time = DateTime.Now + time, Message = curState.NextAge().Notification });

                        if (notificationIndex < ShortTermNotificationBoundary)
                        {
                            notificationIndex = ShortTermNotificationBoundary;
                            continue;
                        }
                    }
                }
            }

            // We havent yet unlocked a new building, nor new age
            int moonBuildingIndex = 7;
            // Building types at list positions 7 and up are skipped without the moon, and at 11
            // and up without Mars.
            int marsBuildingIndex = 11;

            // Scans from the last building type down, so the furthest unbuilt, buyable type is
            // announced; unlockedBuildings keeps later slots from repeating it.
            for (int b = ResourceList<BuildingType, BuildingTypes>.List.Count() - 1; b >= 0; b--)
            {
                if (newNotificationStep) break;

                var type = ResourceList<BuildingType, BuildingTypes>.List[b];
                if (unlockedBuildings.Contains(type))
                {
                    continue;
                }

                var upgrade = type.IncrementalUpgrade;
                var building = curState.GetBuildingOfType(type);
                if (building == null)
                {
                    if (b >= moonBuildingIndex && !curState.MoonAvailable)
                    {
                        continue;
                    }

                    if (b >= marsBuildingIndex && !curState.MarsAvailable)
                    {
                        continue;
                    }

                    if (curState.CanBuy(upgrade))
                    {
                        newNotificationStep = true;
                        unlockedBuildings.Add(type);

                        registry.Add(new NotificationConfig { Time = DateTime.Now + time, Message = type.Notification });
                    }
                }
                else
                {
                    if (shortTerm)
                    {
                        continue;
                    }
                }
            }
            // Short-term slots end after the building check, so the dino notice can come only from
            // later slots.
            if (shortTerm)
            {
                continue;
            }

            // Skipping buildings doesnt reset the notifications, we have unlocked a new dino
            if (!newNotificationStep && !dinoUnlocked)
            {
                // Only the first dino is tested, and its notice is added at most once.
                if (curState.CanBuy(ResourceList<Dino, Dinos>.List[0].IncrementalUpgrade))
                {

                    dinoUnlocked = true;
                    newNotificationStep = true;

                    registry.Add(new NotificationConfig { Time = DateTime.Now + time, Message = I2.Loc.ScriptLocalization.NotificationDinosaur });
                }
            }
        }
    }
}
