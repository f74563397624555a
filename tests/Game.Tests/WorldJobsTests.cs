using System.Linq;
using Xunit;
using Xunit.Abstractions;

public class WorldJobsTests
{
    readonly ITestOutputHelper output;
    public WorldJobsTests(ITestOutputHelper output) { this.output = output; }

    [Fact]
    public void Explore()
    {
        var session = new GameSession();
        var inc = Game.Instance.Incremental;
        SaveManager.Current.StartTutorialComplete = true;
        foreach (var t in new[] { "Fire", "Cloth", "Wheel", "Bartering", "Money", "SteamEngine" })
            inc.Unlock(new IncrementalUpgrade { Type = IncrementalUpgradeType.Tech, Name = t });
        foreach (var d in Dinos.List)
            inc.Unlock(new IncrementalUpgrade { Type = IncrementalUpgradeType.Dino, Name = d.Name });
        Game.Instance.SaveIncremental();
        session.Restart();
        inc = Game.Instance.Incremental;
        inc.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Dollars, (BigNum)1e9));
        output.WriteLine(session.Run("wait 1"));
        output.WriteLine(">>toggle " + session.Run("click Canvas/TechList/AgeTemplate(Clone)[4]/Toggle"));
        output.WriteLine(">>wait " + session.Run("wait 1"));
        output.WriteLine(">>rockets " + session.Run("click Canvas/TechList/AgeTemplate(Clone)[4]/List/ItemTemplate(Clone)/Button"));
        for (int i = 0; i < 3; i++) output.WriteLine(">>wait " + session.Run("wait 1"));
        output.WriteLine(">>skip " + session.Run("click Canvas/Skip/Button"));
        output.WriteLine(">>skip " + session.Run("click Canvas/Skip/Button"));
        for (int i = 0; i < 3; i++) output.WriteLine(">>wait " + session.Run("wait 1"));
        output.WriteLine(SaveManager.Current.CurrentWorld + " " + string.Join(",", inc.DinoStates.Select(d => d.World)) + " ach " + SaveManager.Current.HasAchieved(Achievements.AchievementType.ReachTheMoon));
        output.WriteLine(">>buyrocket " + session.Run("click WorldMoon/MoonRocket/BuyPanel/BuyButton"));
        for (int i = 0; i < 3; i++) output.WriteLine(">>wait " + session.Run("wait 1"));
        output.WriteLine(">>close " + session.Run("click Canvas/BuildingCreate/CloseButton"));
        output.WriteLine(">>wait " + session.Run("wait 1"));
        output.WriteLine(">>build9 " + session.Run("click WorldMoon/SiteWorkplace9/BuildHud/BuildButton"));
        output.WriteLine(">>close " + session.Run("click Canvas/BuildingCreate/CloseButton"));
        output.WriteLine(">>wait " + session.Run("wait 1"));
        output.WriteLine(">>buyportal " + session.Run("click WorldMoon/MarsPortal/BuyPanel/BuyButton"));
        output.WriteLine(">>wait " + session.Run("wait 1"));
        output.WriteLine(">>close " + session.Run("click Canvas/BuildingCreate/CloseButton"));
        for (int i = 0; i < 7; i++) output.WriteLine(">>wait " + session.Run("wait 1") + SaveManager.Current.CurrentWorld + Gui.Views.Skip.Visible);
        output.WriteLine(SaveManager.Current.CurrentWorld + " " + string.Join(",", inc.DinoStates.Select(d => d.World)) + " " + inc.MarsAvailable + Game.Instance.WorldCamera.Distance);
    }
}
