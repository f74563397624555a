/*
 * Tests tech research, age transitions, dino purchases and the dino camera on sessions that begin
 * past the start tutorial. Started builds each session by unlocking the given upgrades and
 * completing the tutorial, then saving and loading it again. Give and Price read and change
 * balances through the shared Incremental instance. The tests assert on save state, scene objects
 * and the change lines that session.Run returns.
 */
using System.Linq;
using Achievements;
using UnityEngine;
using Xunit;
using static GameSession;

public class TechDinoJobsTests
{
    /// <summary>
    /// Paths of the first two age items in the tech list; Paleo is the one without an index and
    /// Ancient is the one with index 1.
    /// </summary>
    const string Paleo = "Canvas/TechList/AgeTemplate(Clone)";
    const string Ancient = "Canvas/TechList/AgeTemplate(Clone)[1]";

    static void Give(IncrementalAmount amount)
    {
        // Adds the amount straight to the balance without any click, so a purchase can be
        // afforded.
        Incremental.IncrementAmount(amount);
    }

    static IncrementalAmount Price(IncrementalUpgrade upgrade)
    {
        return Incremental.GetPrice(upgrade);
    }

    // A game past its start tutorial with these unlocks, saved and loaded again.
    static GameSession Started(params IncrementalUpgrade[] unlocks)
    {
        // The unlocks and the tutorial flag are applied inside the setup action passed to
        // Restarted.
        return Restarted(() =>
        {
            foreach (var upgrade in unlocks)
                Incremental.Unlock(upgrade);
            SaveManager.Current.StartTutorialComplete = true;
        });
    }

    static IncrementalUpgrade Building(string name) => BuildingTypes.ByName(name).IncrementalUpgrade;
    static IncrementalUpgrade Tech(string name) => Techs.ByName(name).IncrementalUpgrade;
    static IncrementalUpgrade Dino(string name) => Dinos.ByName(name).IncrementalUpgrade;

    [Fact]
    public void ResearchBuysAnAffordableTechOfAnOpenAgeAndAppliesItsMultiplier()
    {
        var session = Started(Building("Workplace1"), Building("Workplace2"), Building("Workplace3"));
        var fire = Price(Tech("Fire"));
        Give(fire);
        // Wheel is funded too, so its refusal below comes from its closed age and not from its
        // price.
        Give(Price(Tech("Wheel")));
        // The first building's income is read before Fire is bought, so the doubling can be
        // compared.
        var bush = Incremental.Buildings[0];
        var before = bush.GenerationPerPeriod(Incremental).Amount;
        var changes = session.Run("click " + Paleo + "/Toggle");
        Assert.Contains("+ " + Paleo + "/List/ItemTemplate(Clone)/Button [button]", changes);
        // Cloth is listed but disabled because it was not funded.
        Assert.Contains("+ " + Paleo + "/List/ItemTemplate(Clone)[1]/Button [button] [disabled]", changes);
        // The closed age keeps its list shut: Wheel cannot be bought before Paleo is complete.
        Assert.DoesNotContain(Ancient + "/List", changes);
        Assert.False(Incremental.CanBuy(Tech("Wheel")));

        NoPayout();
        var balance = Amount(fire.Currency);
        session.Run("click " + Paleo + "/List/ItemTemplate(Clone)/Button");

        Assert.True(Incremental.IsTechUnlocked("Fire"));
        Assert.Equal(balance - fire.Amount, Amount(fire.Currency));
        Assert.Equal(before * 2, bush.GenerationPerPeriod(Incremental).Amount);

        // Cloth is not affordable: the click is refused.
        var balances = Incremental.Amounts.Select(a => a.Amount).ToArray();
        NoPayout();
        session.Run("click " + Paleo + "/List/ItemTemplate(Clone)[1]/Button");
        Assert.False(Incremental.IsTechUnlocked("Cloth"));
        Assert.Equal(balances, Incremental.Amounts.Select(a => a.Amount).ToArray());
    }

    [Fact]
    public void TheLastTechOfAnAgeOpensTheNextWithItsTransitionBannerClothesAndAchievement()
    {
        // Fire is already owned, so Cloth finishes Paleo.
        var session = Started(Building("Workplace1"), Building("Workplace2"), Tech("Fire"), Dino("Rex"));
        Give(Price(Tech("Cloth")));
        session.Run("click " + Paleo + "/Toggle");
        session.Run("click " + Paleo + "/List/ItemTemplate(Clone)[1]/Button");

        Assert.Equal("Ancient", Incremental.LastUnlockedAge().Name);
        // The newest unlocked age alone carries the icon.
        Assert.False(GameHost.Find(Paleo).GetComponent<TechAgeItem>().ButtonIcon.activeSelf);
        Assert.True(GameHost.Find(Ancient).GetComponent<TechAgeItem>().ButtonIcon.activeSelf);
        // The age transition is playing and the top bar is hidden while it runs.
        Assert.Equal(UnityEngine.Playables.PlayState.Playing, Game.Instance.World.AgeTransition.state);
        Assert.False(Gui.Views.TopBar.Visible);
        Assert.True(SaveManager.Current.HasAchieved(AchievementType.UnlockAncient));

        var changes = session.Run("wait 3");
        Assert.Contains("+ Canvas/TechList/AgeChangeTitle \"ANCIENT\"", changes);
        Assert.Contains("+ " + Ancient + "/Toggle [button]", changes);
        var dino = Assert.Single(Game.Instance.World.Dinos);
        // Each clothing item shows its first option only if it belongs to the Ancient age.
        Assert.All(dino.Clothes, wear => Assert.Equal(wear.Age == "Ancient", wear.Options[0].activeSelf));

        // The banner leaves once the change is over.
        Assert.Contains("- Canvas/TechList/AgeChangeTitle \"ANCIENT\"", session.Run("wait 2"));
        Assert.True(Gui.Views.TopBar.Visible);
    }

    [Fact]
    public void BuyingADinoSpawnsItWalkingAndOwningEveryDinoReportsTheAchievement()
    {
        // The stego earns no taps of its own, so the taps only change by the purchase.
        var session = Started(Building("Workplace1"), Dino("Stego"));
        // A bare Dino upgrade, priced by GetPrice as the next dino purchase.
        var dino = new IncrementalUpgrade { Type = IncrementalUpgradeType.Dino };
        session.Run("click Canvas/TopBar/DinoButton/Button");
        Assert.True(Gui.Views.DinoList.Visible);
        session.Run("click Canvas/DinoList/BuyButton");
        // The first click is made without funds, so the total stays at the one Stego owned.
        Assert.Equal(1, Incremental.DinosTotal);

        var price = Price(dino);
        Give(price);
        session.Run("wait 0.1");
        var taps = Amount(IncrementalCurrency.Taps);
        var changes = session.Run("click Canvas/DinoList/BuyButton");

        Assert.Equal(2, Incremental.DinosTotal);
        Assert.Equal(taps - price.Amount, Amount(IncrementalCurrency.Taps));
        var bought = Dinos.ByName(Incremental.DinoStates[1].Name);
        Assert.Contains("+ Canvas/DinoUnlock/DinoName \"" + bought.DisplayName + "\"", changes);
        Assert.False(Gui.Views.DinoList.Visible);
        var spawned = Game.Instance.World.Dinos.Last();
        Assert.Equal(bought.Name, spawned.Dino.Name);
        // The new dino stands on the planet surface, matched to one decimal place.
        Assert.Equal(Game.Instance.World.Radius, spawned.transform.position.magnitude, 1);
        var at = spawned.transform.position;
        // It idles up to MaxIdleTime before its first walk.
        session.Run("click Canvas/DinoUnlock/OkButton");
        // Eleven seconds cover the idle time before the first walk.
        session.Run("wait 11");
        Assert.NotEqual(at, spawned.transform.position);
        // Each cell of the ground it walks, corners too, is found again from its centre.
        var grid = Game.Instance.World.Grid;
        // Each cell must map to its direction and back to the same cell object.
        Assert.All(grid.Cells, cell => Assert.Same(cell, grid.GetCell(grid.GetDirection(cell))));

        // Buys continue for at most 30 rounds until every dino has a state; the achievement must
        // stay absent until the loop ends.
        for (int i = 0; i < 30 && !Dinos.List.All(d => Incremental.FindDinoState(d.Name) != null); i++)
        {
            Assert.False(SaveManager.Current.HasAchieved(AchievementType.UnlockAllDinosaurs));
            Give(Price(dino));
            session.Run("click Canvas/TopBar/DinoButton/Button");
            session.Run("click Canvas/DinoList/BuyButton");
            session.Run("click Canvas/DinoUnlock/OkButton");
        }
        Assert.True(SaveManager.Current.HasAchieved(AchievementType.UnlockAllDinosaurs));
    }

    [Fact]
    public void TheDinoCameraOrbitsOnDragsTakesAPhotoToShareAndClosesBackToTheWorld()
    {
        var session = Started(Building("Workplace1"), Dino("Rex"));
        var panel = Gui.Views.DinoCamera;
        session.Run("click Canvas/TopBar/CameraButton");
        Assert.True(panel.Visible);
        // While open, the panel takes world input and drives the camera follow.
        Assert.Same(panel, Game.Instance.WorldInputHandler);
        Assert.Equal(panel.FollowCamera, Game.Instance.WorldCamera.CustomFollow);

        session.Run("drag 300 900 600 900");
        session.Run("wait 0.1");
        var dino = Assert.Single(Game.Instance.World.Dinos).transform;
        var camera = Game.Instance.WorldCamera.Camera.transform;
        // Yaw from the drag, at the panel's starting pitch of 20 degrees.
        var orbit = Quaternion.AngleAxis(300 * panel.DragSpeed.x, Vector3.up) * Quaternion.AngleAxis(20, Vector3.right);
        Assert.True(Quaternion.Angle(dino.rotation * orbit, camera.rotation) < 3);

        session.Run("click Canvas/DinoCamera/PhotoButton");
        Assert.True(Gui.Views.DinoPhoto.Visible);
        session.Run("click Canvas/DinoPhoto/ShareButton");
        Assert.True(MissionsManager.Inst.HasEvent(MissionData.MissionType.SharePhoto));
        session.Run("click Canvas/DinoPhoto/CloseButton");
        Assert.False(Gui.Views.DinoPhoto.Visible);
        session.Run("click Canvas/DinoCamera/CloseButton");

        Assert.False(panel.Visible);
        // Closing clears the custom follow and hands input back to the world camera.
        Assert.Null(Game.Instance.WorldCamera.CustomFollow);
        Assert.Same(Game.Instance.WorldCamera, Game.Instance.WorldInputHandler);
        // The world camera eases back to its orbit of the planet and takes drags again.
        session.Run("wait 1");
        var world = Game.Instance.WorldCamera;
        Assert.True(world.EnableDrag && !world.Transitioning);
        // The camera's expected rotation is rebuilt from the scroll offset (x as yaw, y as pitch)
        // and must match within 0.1 degrees.
        var planet = Quaternion.AngleAxis(world.Scroll.Offset.x, Vector3.up) * Quaternion.AngleAxis(world.Scroll.Offset.y, Vector3.right);
        Assert.True(Quaternion.Angle(planet, camera.rotation) < 0.1f);
    }
}
