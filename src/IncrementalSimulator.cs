/*
 * Runs an offline, greedy simulation of the incremental game and writes the run to a CSV file
 * under the persistent data path. Simulate advances an IncrementalState in fixed steps, with
 * clicks in each step. Active play sessions are split by idle gaps. In each step it buys upgrades
 * through BuyBestUpgrade and levels up buildings. It can also prestige between phases.
 * BuyBestUpgrade draws candidates from PossibleUpgrades and ranks them by testing each on a JSON
 * copy of the state. The save game is cleared at the start and replaced by the final simulated
 * state at the end. DrawTimeline and DrawLine plot purchase times as vertical markers on a
 * texture.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using TimeSpan = System.TimeSpan;

public class IncrementalSimulator
{
    public const string LAST_SIM = "DinoHelper[LastSim]";

    private static readonly Color BACKGROUND = Color.black;
    /// <summary>
    /// Indexed by the integer value of IncrementalUpgradeType, both for log colours and for
    /// timeline markers, so it needs an entry for every type value from 0 to 4.
    /// </summary>
    private static readonly Color[] COLORS = new []
    {
            Color.black,
            Color.yellow,
            Color.cyan,
            Color.magenta,
            Color.green,
    };

    private static readonly Color COLOR_LINE = Color.white;
    private const int DAY_WIDTH = 100;
    /// <summary>
    /// Horizontal inset in pixels on each side of the timeline; DrawTimeline subtracts it twice
    /// from the texture width.
    /// </summary>
    private const int MARGIN = 20;
    private const int DAY_MARKER_HALF_HEIGHT = 20;
    /// <summary>
    /// Markers run from height/2 - 15 to height/2 + 15, so each one is 31 pixels tall.
    /// </summary>
    private const int MARKER_HALF_HEIGHT = 15;

    /// <summary>
    /// Tunables read by Simulate. Step is the tick length and Session is the active time before an
    /// idle gap of BetweenSessions. UpgradeTestTime is how far ahead BuyBestUpgrade projects each
    /// candidate. A SessionCount of 0 means sessions are not capped. Only the array chosen by
    /// useResetTime is read, and its Length is read, so that array must not be null.
    /// </summary>
    public class Settings
    {
        public TimeSpan Duration = TimeSpan.FromDays(30);
        public TimeSpan Step = TimeSpan.FromSeconds(10);
        public TimeSpan Session = TimeSpan.FromMinutes(10);
        public TimeSpan BetweenSessions = TimeSpan.FromHours(8);
        public TimeSpan UpgradeTestTime = TimeSpan.FromMinutes(30);
        public int Multiplier = 1;
        public int SessionCount = 0;
    
        public double[] resetValues = null;
        public double[] resetHours = null;

        public bool useResetTime = false;
        public bool debug = false;    
    }

    /// <summary>
    /// One CSV row. A purchase fills every field. A session snapshot leaves Upgrade and UpgradeCost
    /// unset. A building level-up sets only Upgrade and Time.
    /// </summary>
    public class State
    {
        public TimeSpan Time;
        public BigNum TotalCurrency;
        public BigNum CurrencyPerSecond;
        public BigNum AutoTapsPerSecond;
        public BigNum TapsMultiplier;
        public IncrementalUpgrade Upgrade;
        public IncrementalAmount UpgradeCost;

        public override string ToString()
        {
            return Time + ": " + TotalCurrency + " " + Upgrade.Name;
        }
    }

    /// <summary>
    /// Pairs a candidate upgrade with the currency per second projected after buying it.
    /// </summary>
    private class UpgradeResult
    {
        public IncrementalUpgrade Upgrade;
        public BigNum Result;
    }
    
    /// <summary>
    /// Runs one or more phases, one more than the number of reset entries. Each phase collects
    /// State records, appends them to one shared CSV string and then either prestiges or saves the
    /// final state.
    /// </summary>
    public static void Simulate(Settings settings)
    {
        // The "s" format gives a sortable date and time. Colons are swapped for dashes so the
        // string works as a file name.
        var name = DateTime.Now.ToString("s").Replace(":", "-").Replace("/", "-");
        // The save is wiped so the run starts from a fresh game, and Multiplier is set on it
        // before the IncrementalState is created.
        SaveManager.ClearSaveGame();
        SaveManager.Current.Multiplier = settings.Multiplier;
        // Six columns, matching the rows built in the report loop.
        var csv = "time,currency,currencyPerSecond,autoTapsPerSecond,tapsMultiplier,upgrade\n";

        Debug.Log("<color=#00ff00>############ START ############</color>");
        var startTime = DateTime.Now;

        var totalTime = TimeSpan.Zero;
        var sessionTime = TimeSpan.Zero;
        TimeSpan nextTime;
        var incremental = new IncrementalState();

        // For example, resetHours {2, 5} gives three phases: the first two reset, and the last
        // runs until Duration.
        int resetValueSize = 0;
        if (settings.useResetTime)
        {
            resetValueSize = settings.resetHours.Length + 1;
        }
        else
        {
            resetValueSize = settings.resetValues.Length + 1;
        }
        
        
        for (var reset = 0; reset < resetValueSize; reset++)
        {
            // Records are gathered per phase and flushed into the CSV when the phase ends.
            var states = new List<State>();
            int sessions = 0;
            
            // Each reset value counts as hours from the current total time. Past the last reset, the
            // run goes on until the overall Duration.
            if (settings.useResetTime && reset < settings.resetHours.Length)
                nextTime = totalTime + TimeSpan.FromHours(settings.resetHours[reset]);
            else
                nextTime = settings.Duration;
            

            // Both the session cap and the prestige threshold only break out of this loop, which
            // ends the current phase rather than the whole run. Duration is an absolute time, so
            // if earlier phases already passed it, the final phase runs no steps.
            while (totalTime < nextTime)
            {
                // loop buy upgrades
                for (var buy = 0; buy < 1000; buy++)
                {
                    // Up to 1000 purchases can happen in one tick. The loop stops as soon as
                    // nothing is affordable.
                    if (!BuyBestUpgrade(settings, totalTime, incremental, states))
                    {
                        break;
                    }
                }
                // levelup best building if affordable
                foreach (var building in incremental.Buildings)
                {
                    // Every building that can level up is levelled in this tick. The record gets
                    // only a synthetic Building upgrade named "<type>:LevelUp" and the time.
                    if (building.CanLevelUp)
                    {
                        building.LevelUp();
                        var upgrade = new IncrementalUpgrade();
                        upgrade.Type = IncrementalUpgradeType.Building;
                        upgrade.Name = building.BuildingTypeName + ":LevelUp";
                        states.Add(new State()
                                   {
                                           Upgrade = upgrade,
                                           Time = totalTime,
                                   });
                    }
                }
                // accrue time
                totalTime += settings.Step;
                // The (int) cast truncates fractional seconds. A 10 s step gives 50 clicks.
                incremental.Click((int)settings.Step.TotalSeconds * 5); //Simulate 5 clicks per second
                incremental.Update(settings.Step.TotalSeconds, 0);
                sessionTime += settings.Step;


                // The comparison is strict. With a 10 min session and 10 s steps, sessionTime
                // equals 600 s after 60 steps, so the snapshot comes on step 61, at 610 s.
                if (sessionTime > settings.Session)
                {
                    states.Add(new State()
                               {
                                       Time = totalTime,
                                       CurrencyPerSecond = incremental.CurrencyPerSecond,
                                       TotalCurrency = incremental.CurrencyTotal,
                                       AutoTapsPerSecond = incremental.AutoTapsPerSecond,
                                       TapsMultiplier = incremental.TapsMultiplier,
                               });
                    
                    sessions++;
                    // The break happens before sessionTime is reset and before the idle gap is
                    // added.
                    if (settings.SessionCount > 0 && sessions >= settings.SessionCount)
                        break;

                    sessionTime = TimeSpan.Zero;
                    // The idle gap moves the clock and runs a single Update for its whole length,
                    // with no clicks.
                    totalTime += settings.BetweenSessions;
                    incremental.Update(settings.BetweenSessions.TotalSeconds, 0);
                }

                // In value mode, the phase ends once the prestige multiplier reaches this phase's
                // threshold and prestige is allowed. The last phase has no threshold.
                if (!settings.useResetTime && reset < settings.resetValues.Length)
                {
                    var resetValue = incremental.MultiplierForPrestigePoints(incremental.PrestigePointsGenerated);
                    if (resetValue >= ((BigNum)(settings.resetValues[reset])) &&
                        incremental.CanPrestige())
                    {
                        break;
                    }
                }
            }
            
            // Holds labels already logged, so each building purchase is logged only the first time
            // it appears.
            HashSet<string> upgrades = new HashSet<string>();
            int sessionUpgrades = 0;
            // sessionUpgrades counts the purchases since the last session snapshot, and an invalid
            // upgrade resets it to zero.
            foreach (var state in states)
            {
                // Stays empty for session snapshots, which leaves the last CSV column blank on
                // those rows.
                string upgrade = string.Empty;
                if (state.Upgrade.IsInvalid)
                {
                    if (settings.debug)
                     Debug.Log(state.Time + " **end** " + sessionUpgrades + " upgrades ");
                    sessionUpgrades = 0;
                }
                else
                {
                    if (sessionUpgrades == 0 && settings.debug)
                        Debug.Log(state.Time + " **start** " + state.TotalCurrency);
                    upgrade = state.Upgrade.Type.ToString();
                    // Tech labels carry the age, giving "Tech:<age>:<name>"; other types give
                    // "<type>:<name>".
                    if (upgrade == IncrementalUpgradeType.Tech.ToString())
                    {
                        var tech = ResourceList<Tech, Techs>.ByName(state.Upgrade.Name);
                        upgrade = upgrade + ":" + tech.Age;
                    }

                    upgrade = upgrade + ":" + state.Upgrade.Name;
                    // This check only affects the debug log. The CSV row below is written for
                    // every record.
                    if (state.Upgrade.Type != IncrementalUpgradeType.Building ||
                        !upgrades.Contains(upgrade))
                    {
                        upgrades.Add(upgrade);
                        if (settings.debug)
                            Debug.Log("<color=#" +
                                    ColorUtility.ToHtmlStringRGB(COLORS[(int)state.Upgrade.Type]) + ">" +
                                    state.Time + " " +
                                    upgrade + " " +
                                    GameVars.ToBaseAmount(state.UpgradeCost) + "</color>");
                    }
                }

                if(!state.Upgrade.IsInvalid)
                sessionUpgrades++;
                // Time is written in hours. The upgrade label is the final column.
                csv += state.Time.TotalHours + "," + state.TotalCurrency.Value + "," + state.CurrencyPerSecond.Value + "," + state.AutoTapsPerSecond.Value + "," + state.TapsMultiplier.Value + "," + upgrade + "\n";
            }

            // Every phase except the last tries to prestige. If CanPrestige is false, no reset row
            // is written and the next phase continues from the same state.
            if (reset < resetValueSize - 1)
            {
                if(incremental.CanPrestige())
                {
                    // On a reset row, column two holds CurrencyPerSecond and the upgrade column
                    // holds "Reset:" followed by the multiplier that is about to be applied.
                    csv += totalTime.TotalHours + "," + incremental.CurrencyPerSecond.Value + ",,,,Reset:" + incremental.MultiplierForPrestigePoints(incremental.PrestigePointsGenerated) + "\n";
                    if (settings.debug)
                        Debug.Log("<color=#ffffff>############ RESET ############</color>");                
                    incremental.Prestige();
                }
            }
            else
            {
                // The save is cleared again, tutorial flags are marked complete, and the simulated
                // state is stored with the current wall-clock time as its last update.
                SaveManager.ClearSaveGame();
                SaveManager.Current.StartTutorialComplete = SaveManager.Current.NewTechTutorialComplete = true; // skip tutorial
                SaveManager.Current.IncrementalState = incremental;
                SaveManager.Current.LastIncrementalUpdate = DateTime.Now;
                SaveManager.Save(true);
            }


        }

        // All phases go into one CSV file, written only after the last phase.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, name + ".csv"), csv);
        Debug.Log("Simulation " + name + " complete in " + (DateTime.Now - startTime));
        Debug.Log("<color=#ffff00>############ END ############</color>");
    }

    /// <summary>
    /// Picks the best affordable upgrade and buys it. The first affordable Generic upgrade wins at
    /// once. So does a building type that is not owned yet, if it is reached first. Otherwise the
    /// lower type value wins, and within a type, the higher projected currency per second after
    /// UpgradeTestTime wins. Returns false when nothing is affordable, which ends the caller's
    /// purchase loop.
    /// </summary>
    private static bool BuyBestUpgrade(Settings settings, TimeSpan timeSpan, IncrementalState incremental, List<State> states)
    {
        UpgradeResult bestResult = null;
        foreach (var possibleUpgrade in PossibleUpgrades(incremental))
        {
            if (!CanBuy(incremental, possibleUpgrade))
            {
                continue;
            }
            var result = new UpgradeResult();
            result.Upgrade = possibleUpgrade;

            if (possibleUpgrade.Type == IncrementalUpgradeType.Generic)
            {
                // awards etc are always bought as early as possible
                bestResult = result;
                break;
            }


            // simulate buying this upgrade
            var newState = JsonUtility.FromJson<IncrementalState>(JsonUtility.ToJson(incremental));
            Buy(newState, possibleUpgrade);
            newState.Update(settings.UpgradeTestTime.TotalSeconds, 0);
            result.Result = newState.CurrencyPerSecond;

            if (result.Upgrade.Type == IncrementalUpgradeType.Building &&
                incremental.GetBuildingOfType(ResourceList<BuildingType, BuildingTypes>.ByName(result.Upgrade.Name)) == null)
            {
                // always buy building if we don't have it
                bestResult = result;
                break;
            }

            // A lower upgrade type wins even with a worse result, so type order ranks above
            // currency per second; Result only ranks upgrades of the same type.
            if (bestResult == null || result.Upgrade.Type < bestResult.Upgrade.Type || (result.Upgrade.Type == bestResult.Upgrade.Type && result.Result > bestResult.Result))
            {
                bestResult = result;
            }
        }

        // buy best upgrade
        if (bestResult != null)
        {
            // The price is read before Buy changes the state, so the record shows what was paid.
            var cost = incremental.GetPrice(bestResult.Upgrade);
            Buy(incremental, bestResult.Upgrade);
            // A zero-length Update refreshes the derived rates, so the record reflects the
            // purchase.
            incremental.Update(0, 0);

            states.Add(new State()
                       {
                               Time = timeSpan,
                               TotalCurrency = incremental.CurrencyTotal,
                               CurrencyPerSecond = incremental.CurrencyPerSecond,
                               AutoTapsPerSecond = incremental.AutoTapsPerSecond,
                               TapsMultiplier = incremental.TapsMultiplier,
                               Upgrade = bestResult.Upgrade,
                               UpgradeCost = cost,
                       });

            return true;
        }

        return false;
    }

    /// <summary>
    /// Lazily yields candidates in a fixed order: buildings, techs, one dino, then generics.
    /// Buildings are always offered unless gated by moon or Mars. Techs are offered when their age
    /// is unlocked and they are still locked. Generics are offered when their requirement is met
    /// and they are not yet unlocked.
    /// </summary>
    public static IEnumerable<IncrementalUpgrade> PossibleUpgrades(IncrementalState incremental)
    {
        // buildings
        foreach (var building in ResourceList<BuildingType, BuildingTypes>.List)
        {
            if (building.MeshName.StartsWith("Moon") && !incremental.MoonAvailable)
            {
                // can't buy moon building
                continue;
            }
            if (building.MeshName.StartsWith("Mars") && !ContainsRequirement(incremental, IncrementalUpgradeType.Generic, "MarsPortal"))
            {
                // can't buy mars building
                continue;
            }
            yield return building.IncrementalUpgrade;
        }

        // techs
        foreach (var tech in ResourceList<Tech, Techs>.List)
        {
            if (incremental.AgeUnlocked(ResourceList<Age, Ages>.ByName(tech.Age)) && !incremental.IsTechUnlocked(tech.Name))
            {
                yield return tech.IncrementalUpgrade;
            }
        }
        
        // extinction meter
        yield return ResourceList<Dino, Dinos>.List[UnityEngine.Random.Range(0, ResourceList<Dino, Dinos>.List.Length)].IncrementalUpgrade;

        // time travel, awards
        foreach (var genericType in ResourceList<GenericResource, GenericResources>.List)
        {
            if (!ContainsRequirement(incremental, genericType.RequireType, genericType.RequireName))
            {
                // can't buy this upgrade
                continue;
            }

            var targetState = incremental.GetGenericState(genericType.Name);
            if (targetState.Unlocked)
            {
                // already purchased
                continue;
            }

            yield return genericType.IncrementalUpgrade;
        }
    }

    /// <summary>
    /// Checks whether a requirement is met. A building requirement needs an ImprovementLevel above
    /// 0; when the building is not owned, the null-conditional gives null, and null &gt; 0 is
    /// false. Any type other than Tech, Building or Generic counts as met.
    /// </summary>
    private static bool ContainsRequirement(IncrementalState incremental, IncrementalUpgradeType type, string name)
    {
        if (type == IncrementalUpgradeType.Tech)
        {
            return incremental.IsTechUnlocked(name);
        }
        if (type == IncrementalUpgradeType.Building)
        {
            return incremental.GetBuildingOfType(ResourceList<BuildingType, BuildingTypes>.ByName(name))?.ImprovementLevel > 0;
        }
        if (type == IncrementalUpgradeType.Generic)
        {
            return incremental.GetGenericState(name).Unlocked;
        }
        return true;
    }

    /// <summary>
    /// When exchange is used, the method adds every higher currency converted at its exchange rate
    /// to the price currency. It tests CanBuy and then restores the original amount. The restore
    /// must run, or the temporary credit would stay in the state.
    /// </summary>
    private static bool CanBuy(IncrementalState incremental, IncrementalUpgrade upgrade)
    {
        if (!UseExchange(incremental))
        {
            return incremental.CanBuy(upgrade);
        }
        var price = incremental.GetPrice(upgrade);
        if (price.Currency == IncrementalCurrency.Invalid)
        {
            return incremental.CanBuy(upgrade);
        }

        var total = (BigNum)0D;
        // With price currency 1 and Count 4, currencies 3 and then 2 are converted.
        for (var from = (int)IncrementalCurrency.Count - 1; from > (int)price.Currency; from--)
        {
            var fromEnum = (IncrementalCurrency)from;
            var rate = incremental.ExchangeRate(fromEnum, price.Currency);
            total = total + incremental.GetAmount(fromEnum).Amount * (BigNum)rate;
        }
        var original = incremental.GetAmount(price.Currency);
        incremental.SetAmount(new IncrementalAmount(original.Currency, original.Amount + total));
        var result = incremental.CanBuy(upgrade);
        incremental.SetAmount(original);
        return result;
    }

    /// <summary>
    /// Buys directly when possible. Otherwise it exchanges higher currencies step by step until the
    /// upgrade becomes affordable.
    /// </summary>
    private static void Buy(IncrementalState incremental, IncrementalUpgrade upgrade)
    {
        if (!UseExchange(incremental) || incremental.CanBuy(upgrade))
        {
            incremental.Buy(upgrade);
            return;
        }
        var price = incremental.GetPrice(upgrade);
        if (price.Currency == IncrementalCurrency.Invalid)
        {
            incremental.Buy(upgrade);
            return;
        }
        // Each fraction is taken from the amount left after the previous exchange. For 100 units,
        // that means exchanging 10, then 45 of the 90 left, then the remaining 45.
        var perc = new [] { 0.1f, 0.5f, 1.0f };

        // check our currencies
        for (var from = (int)price.Currency + 1; from < (int)IncrementalCurrency.Count; from++)
        {
            var fromEnum = (IncrementalCurrency)from;
            for (var iperc = 0; iperc < perc.Length; iperc++)
            {
                var amountFrom = incremental.GetAmount(fromEnum);
                amountFrom.Amount = amountFrom.Amount * (BigNum)perc[iperc];
                incremental.Exchange(amountFrom, price.Currency);
                if (incremental.CanBuy(upgrade))
                {
                    incremental.Buy(upgrade);
                    return;
                }
            }

        }

        // Reached only when exchanging every higher currency in full still cannot cover the price.
        Debug.LogError("Failed to buy upgrade " + upgrade);
        return;
    }

    /// <summary>
    /// Returns false, so CanBuy and Buy always take the direct path.
    /// </summary>
    private static bool UseExchange(IncrementalState incremental)
    {
        return false;
    }
    /// <summary>
    /// Maps each record's time in minutes across the width inside the margins. For example, with a
    /// 1040 px texture and 30 days, the scale is 1000/43200 px per minute. A purchase at 24 h (1440
    /// min) then lands at x = 20 + round(33.3) = 53.
    /// </summary>
    private static void DrawTimeline(Texture2D texture, int days, List<State> states, string name)
    {
        var scaleWidth = (float)(texture.width - MARGIN * 2) / (days * 24 * 60);
        HashSet<string> upgrades = new HashSet<string>();
        foreach (var state in states)
        {
            string upgrade = state.Upgrade.Type.ToString();
            if (upgrade == IncrementalUpgradeType.Tech.ToString())
            {
                var tech = ResourceList<Tech, Techs>.ByName(state.Upgrade.Name);
                upgrade = upgrade + ":" + tech.Age;
            }

            upgrade = upgrade + ":" + state.Upgrade.Name;
            // The label is built before this check, but only valid upgrades get markers; building
            // markers are drawn only for the first purchase of each label.
            if (!state.Upgrade.IsInvalid)
            {
                if (state.Upgrade.Type != IncrementalUpgradeType.Building ||
                    !upgrades.Contains(upgrade))
                {
                    upgrades.Add(upgrade);
                    var x = MARGIN + Mathf.RoundToInt(scaleWidth * (float)(state.Time.TotalMinutes));
                    DrawLine(texture,
                            x,
                            texture.height / 2 - MARKER_HALF_HEIGHT,
                            x,
                            texture.height / 2 + MARKER_HALF_HEIGHT,
                            COLORS[(int)state.Upgrade.Type]);
                }
            }
        }
    }

    /// <summary>
    /// Horizontal and vertical lines are drawn with simple loops. Other lines use an error
    /// accumulator. For example, from (0,0) to (4,2) the slope is 0.5, and the pixels plotted are
    /// (0,0), (1,1), (2,1), (3,2) and (4,2).
    /// </summary>
    private static void DrawLine(Texture2D texture, int fromX, int fromY, int toX, int toY, Color color)
    {
        int dirX;
        if (fromY == toY)
        {
            dirX = Math.Sign(toX - fromX);
            for (var x = fromX; x <= toX; x += dirX)
            {
                texture.SetPixel(x, fromY, color);
            }
            return;
        }
        if (fromX == toX)
        {
            // DrawTimeline always draws upward markers here, so the step is +1 and covers both
            // endpoints.
            dirX = Math.Sign(toY - fromY);
            for (var y = fromY; y <= toY; y += dirX)
            {
                texture.SetPixel(fromX, y, color);
            }
            return;
        }
        // bresenham algo for complex directions
        var dx = (float)(toX - fromX);
        var dy = (float)(toY - fromY);
        var err = dy > 0 ? Math.Abs(dy / dx) : 0;
        var derr = 0f;
        var y2 = fromY;
        dirX = Math.Sign(toX - fromX);

        for (var x2 = fromX; x2 <= toX; x2 += dirX)
        {
            texture.SetPixel(x2, y2, color);
            derr += err;
            // When the accumulated fraction reaches half a pixel, y moves one pixel toward the
            // target and the error drops by one.
            if (derr >= 0.5)
            {
                y2 += (int)Mathf.Sign(dy);
                derr = derr - 1.0f;
            }
        }
    }
}
