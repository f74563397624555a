using System;
using UnityEngine;
using Xunit;

public class ProgressJobsTests
{
    const string Improve = "click Canvas/BuildingStats/StatsTemplate(Clone)/ImproveButton";

    static void Give(double taps)
    {
        Game.Instance.Incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, taps));
    }

    [Fact]
    public void MissionsCountCompleteAndGiveTheirRewardsUpToTheLast()
    {
        var session = new GameSession();
        var missions = MissionsManager.Inst;
        var menu = Gui.Views.MissionsMenu;
        var button = Gui.Views.TopBar.MissionsButton.GetComponent<MissionsButton>();
        Assert.Equal("Upgrade Berry Bush 5 times", menu.missionContent.ActualText);
        Assert.Equal("10 diamonds", menu.rewardContent.ActualText);

        Give(1000);
        session.Run("tap WorldEarth");
        session.Run("click WorldEarth/SiteWorkplace1/BuildHud/BuildButton");
        session.Run("click Canvas/BuildingCreate/CloseButton");
        for (int i = 0; i < 3; i++)
            session.Run(Improve);
        Assert.Equal(4, missions.GetBuildingLevels("Workplace1"));
        Assert.False(missions.PendingReward);
        Assert.Same(button.noRewardSprite, button.image.sprite);
        session.Run(Improve);
        Assert.True(missions.PendingReward);
        Assert.Same(button.rewardAvailableSprite, button.image.sprite);
        Assert.True(menu.rewardContainer.activeSelf);
        Assert.False(menu.missionContainer.activeSelf);

        Gui.Views.TopBar.MissionsButton.Click();
        Assert.True(menu.Visible);
        session.Run("click Canvas/MissionsMenu/claimRewardButton");
        Assert.Equal(10, SaveManager.Current.HardCurrency);
        Assert.True(Gui.Views.HardCurrencyGifted.Visible);
        Assert.False(menu.Visible);
        Assert.Equal(1, SaveManager.Current.MissionData.currentMission);
        Assert.Equal("Get 1 new dinosaurs", menu.missionContent.ActualText);
    }
}
