/*
 * Checks the game's data assets and localization against the names and placeholders the code
 * relies on: ages, worlds, buildings, techs, generic resources, GUI scenes, dino multipliers,
 * missions and localized terms. Names turns any ResourceType list into its names. Tables of
 * required names and of terms with their placeholders are each checked in a loop whose messages
 * name what is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using Xunit;

public class ResourcesTests
{
    /// <summary>
    /// Names keeps list order, so the Assert.Equal checks on it check order too.
    /// </summary>
    static string[] Names<T>(T[] list) where T : ResourceType
    {
        return list.Select(r => r.Name).ToArray();
    }

    [Fact]
    public void EveryNameTheCodeComparesIsInTheData()
    {
        var ages = Names(Ages.List);
        var techs = Names(Techs.List);
        var buildings = Names(BuildingTypes.List);
        Assert.Equal(new[] { "Paleo", "Ancient", "Middle", "Industrial", "Modern", "Space", "Mars" }, ages);
        Assert.Equal(new[] { "Earth", "Moon", "Mars" }, Names(Worlds.List));
        // Enumerable.Range(1, 10) gives Workplace1 through Workplace10, in that order.
        Assert.Equal(Enumerable.Range(1, 10).Select(i => "Workplace" + i), buildings);
        // Each row holds a list name for the message, the names found, and the names that must be
        // among them; the two age rows check both directions.
        var required = new (string list, string[] names, string[] present)[]
        {
            ("Techs", techs, new[] { "Cloth", "Bartering", "Money", "Rockets" }),
            ("GenericResources", Names(GenericResources.List), new[] { IncrementalState.MOON_STATE_NAME, IncrementalState.MARS_STATE_NAME }),
            // Every age has a tech and every tech an age.
            ("Tech ages", Techs.List.Select(t => t.Age).ToArray(), ages),
            ("Ages", ages, Techs.List.Select(t => t.Age).ToArray()),
            ("Generic requirements", GenericResources.List.Select(g => g.RequireType == IncrementalUpgradeType.Tech ? "Tech " + g.RequireName : "Building " + g.RequireName).ToArray(),
                new[] { "Tech Rockets", "Building Workplace9" }),
            // One interface scene per view, and the world input.
            ("GuiViewList", Resources.Load<GuiScenes>("GuiViewList").Scenes.Select(s => s.Path).ToArray(),
                typeof(GuiViews).GetFields().Where(f => typeof(Component).IsAssignableFrom(f.FieldType)).Select(f => f.Name).Append("WorldInput").ToArray()),
            ("Dino multipliers", Dinos.List.SelectMany(d => d.Multipliers).Select(m => m.TargetType.ToString()).ToArray(), new[] { "AutoTapsPerSecond" }),
        };
        foreach (var (list, names, present) in required)
        {
            foreach (var name in present)
                Assert.True(names.Contains(name), list + " lacks " + name);
        }
        // Cost, generation and period must all be positive for every building type.
        Assert.All(BuildingTypes.List, b => Assert.True(b.BaseCost > 0 && b.BaseGeneration > 0 && b.GenerationPeriod > 0, b.Name));
        Assert.All(Dinos.List, d => Assert.False(string.IsNullOrEmpty(d.SceneName), d.Name));
        Assert.NotNull(GameData.Inst);

        // The missions, with each reward type, name their buildings.
        var missions = Resources.Load<MissionList>("MissionList").list;
        // The sorted distinct reward types must equal all RewardType values, so each reward type
        // is used by some mission.
        Assert.Equal(Enum.GetValues<Mission.RewardType>(), missions.Select(m => m.rewardType).Distinct().OrderBy(t => t));
        // An empty buildingType is allowed; any other value must name a building.
        Assert.All(missions.SelectMany(m => m.missions), m => Assert.True(m.buildingType == "" || buildings.Contains(m.buildingType), m.buildingType));

        // Terms with the placeholders their callers replace.
        var terms = new Dictionary<string, string[]>
        {
            ["MultiplierWorkplace"] = new[] { "{Value}", "{Workplace}" },
            ["MultiplierAutoTapsPerSecond"] = new[] { "{Value}" },
            ["MultiplierTaps"] = new[] { "{Value}" },
            ["MultiplierDinoTap"] = new[] { "{Value}" },
            ["AmountPerPeriodSeconds"] = new[] { "{Amount}", "{Period}" },
            ["AmountPerSecond"] = new[] { "{Amount}" },
            ["TimeSpanMinutes"] = new[] { "{N}" },
            ["TimeSpanHours"] = new[] { "{N}" },
            ["TimeSpanDays"] = new[] { "{N}" },
            ["AdBoostVideosLeft"] = new[] { "{N}" },
            ["AnyBuilding"] = new string[0],
        };
        foreach (var property in typeof(ScriptLocalization).GetProperties())
            terms.TryAdd(property.Name, new string[0]);
        foreach (var type in Enum.GetNames<MilestoneType>())
            terms["Milestone" + type] = new string[0];
        foreach (var mission in missions)
        {
            // Assigning through the indexer lets repeated reward and mission types collapse into
            // one entry each.
            terms["RewardType" + mission.rewardType] = new[] { "{a}" };
            foreach (var data in mission.missions)
                terms["MissionType" + data.type + (data.relative ? "_relative" : "")] = new string[0];
        }
        foreach (var item in ShopItems.List)
        {
            terms["Shop" + item.Name] = new string[0];
            terms["Shop" + item.Name + "Description"] = new string[0];
        }
        foreach (var term in terms)
        {
            // Every collected key must resolve to non-empty text containing each of its
            // placeholders.
            var text = ScriptLocalization.Get(term.Key);
            Assert.False(string.IsNullOrEmpty(text), "no term " + term.Key);
            foreach (var placeholder in term.Value)
                Assert.True(text.Contains(placeholder), term.Key + " lacks " + placeholder);
        }
    }
}
