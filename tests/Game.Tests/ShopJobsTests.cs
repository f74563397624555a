/*
 * Drives a fresh or post-tutorial GameSession through the monetisation features and checks their
 * effects on the save, the views and the log. The features are ad boosts, ad timewarps, UFO
 * bonuses, the diamond shop, the daily gift, the diamond store and tracking events. Each test
 * issues "click", "tap" and "wait" commands through session.Run and reads the returned change
 * lines, which start with "+" for an added element and "-" for a removed one. Tests set save
 * fields such as HardCurrency, LastAdTimwarp or NextGiftTime directly to reach a state quickly.
 * StoreStandIn settings are shared static state, so the store test removes the price it adds in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static GameSession;

public class ShopJobsTests
{
    /// <summary>
    /// First throws if no placeholder has the key, so a renamed placeholder fails the test with an
    /// exception rather than a false comparison.
    /// </summary>
    static string Shown(TextSource text, string key)
    {
        return text.Placeholders.First(p => p.Key == key).Text;
    }

    // The start tutorial played as a player does: taps, the first dino, the first farm.
    static GameSession PlayTutorial()
    {
        // Every test that uses this helper starts from a new save and ends with
        // StartTutorialComplete set, which the final assert checks before handing the session
        // back.
        var session = new GameSession();
        for (int i = 0; i < 10; i++)
            session.Run("tap WorldEarth");
        session.Run("click Canvas/BuildingStats/DinoUnlockButton/Button");
        session.Run("click Canvas/DinoList/BuyButton");
        session.Run("click Canvas/DinoUnlock/OkButton");
        // The 25 taps are granted directly rather than tapped, so the build step that follows can
        // be afforded.
        Game.Instance.Incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, 25));
        session.Run("wait 1");
        session.Run("click WorldEarth/SiteWorkplace1/BuildHud/BuildButton");
        session.Run("wait 1");
        session.Run("click Canvas/BuildingCreate/CloseButton");
        Game.Instance.Incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, 25));
        session.Run("wait 1");
        session.Run("click Canvas/BuildingStats/StatsTemplate(Clone)/ImproveButton");
        session.Run("wait 0.1");
        Assert.True(SaveManager.Current.StartTutorialComplete);
        return session;
    }

    [Fact]
    public void AdBoostVideosExtendTheBoostUpToTheDailyLimitAndDiamondsBuyAStrongerOne()
    {
        var session = new GameSession();
        var panel = Gui.Views.AdBoost;
        session.Run("click Canvas/MainMenu/AdBoost/Button");
        // Watches exactly the daily maximum, so the next click below meets the limit.
        for (int i = 0; i < GameVars.MaxAdBoostPerDay; i++)
            session.Run("click Canvas/AdBoost/AdButton");

        var end = SaveManager.Current.AdBoostEndTime;
        var left = end - DateTime.Now;
        // The upper bound is 24 hours and the lower bound allows for the time that passes while
        // the test runs.
        Assert.InRange(left, TimeSpan.FromHours(23.9), TimeSpan.FromHours(24));
        Assert.Equal(GameVars.MaxAdBoostPerDay, MissionsManager.Inst.AdMultipliers);
        // Both placeholders are joined into one string, so a failure shows the two values side by
        // side.
        Assert.Equal("{Boost=2, Hours=4}", "{Boost=" + Shown(panel.MessageText, "Boost") + ", Hours=" + Shown(panel.MessageText, "Hours") + "}");
        // The seventh video of the day is refused with its message.
        Assert.False(panel.AdButton.interactable);
        Assert.Equal(I2.Loc.ScriptLocalization.AdBoostVideosNone, panel.VideosLeftText.Text);
        session.Run("click Canvas/AdBoost/AdButton");
        // The refused click must leave the end time exactly as it was.
        Assert.Equal(end, SaveManager.Current.AdBoostEndTime);

        // The main menu counts the boost down.
        session.Run("wait 1");
        // The shown time is parsed as a TimeSpan; after one second of waiting it must lie within a
        // minute below the remaining time read earlier.
        var timer = TimeSpan.Parse(Shown(Gui.Views.MainMenu.AdBoostTimer, "Time"));
        Assert.InRange(timer, left - TimeSpan.FromMinutes(1), left);

        // Boosted seconds run at the boost multiplier.
        Assert.Equal((BigNum)SaveManager.Current.AdBoostMultiplier, Game.Instance.Incremental.CurrentMultiplier);

        // Without diamonds the boost purchase opens the prompt; with them it doubles the boost again.
        session.Run("click Canvas/AdBoost/InAppButton");
        Assert.True(Gui.Views.HardCurrencyPrompt.Visible);
        session.Run("click Canvas/HardCurrencyPrompt/CloseButton");
        Assert.Equal(end, SaveManager.Current.AdBoostEndTime);
        // Setting the balance to exactly the cost makes a successful purchase leave zero, as the
        // next asserts check.
        SaveManager.Current.HardCurrency = ShopItems.AdWatchBoost.Cost;
        session.Run("click Canvas/AdBoost/InAppButton");
        Assert.Equal(0, SaveManager.Current.HardCurrency);
        // Buying with diamonds sets the multiplier to 4, adds one AdBoostTimeSpan to the old end
        // time, and counts as one more boost in the missions.
        Assert.Equal(4, SaveManager.Current.AdBoostMultiplier);
        Assert.Equal(end + GameVars.AdBoostTimeSpan, SaveManager.Current.AdBoostEndTime);
        Assert.Equal(GameVars.MaxAdBoostPerDay + 1, MissionsManager.Inst.AdMultipliers);
    }

    [Fact]
    public void AdTimewarpFromTheTopBarGrantsTheWarpedProgress()
    {
        var session = PlayTutorial();
        // 100000 taps pays for the twenty improvements below, so there is income to warp.
        Game.Instance.Incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, 100000));
        session.Run("wait 1");
        for (int i = 0; i < 20; i++)
            session.Run("click Canvas/BuildingStats/StatsTemplate(Clone)/ImproveButton");
        // The first offer comes FirstTimeAdTimewarp after the tutorial.
        Assert.DoesNotContain("AdTimewarpButton", session.Run("wait 2"));
        // Moving the last timewarp back by the first-offer delay makes the offer due at the next
        // check.
        SaveManager.Current.LastAdTimwarp -= GameVars.FirstTimeAdTimewarp;
        Assert.Contains("+ Canvas/TopBar/AdTimewarpButton [button]", session.Run("wait 2"));

        session.Run("click Canvas/TopBar/AdTimewarpButton");
        Assert.True(Gui.Views.AdTimewarp.Visible);
        // Amounts are snapshotted by position; the comparison below pairs them by index, so it
        // relies on the list order staying the same.
        var before = Game.Instance.Incremental.Amounts.Select(a => a.Amount).ToArray();
        var shown = session.Run("click Canvas/AdTimewarp/AdButton");

        Assert.False(Gui.Views.AdTimewarp.Visible);
        Assert.True(Gui.Views.Timewarp.Visible);
        Assert.Equal("15 minutes", Shown(Gui.Views.Timewarp.Time, "Time"));
        var gained = Game.Instance.Incremental.Amounts.Where((a, i) => a.Amount - before[i] > 1000).ToList();
        Assert.NotEmpty(gained);
        foreach (var a in gained)
            Assert.Contains("{Currency=" + GuiHelper.CurrencySprite(a.Currency) + ", Amount=", shown);
        Assert.Contains("- Canvas/TopBar/AdTimewarpButton [button]", session.Run("wait 2"));
    }

    [Fact]
    public void TappingAUfoOpensItsBonusAndAddsIt()
    {
        var session = PlayTutorial();
        session.Run("wait 1");
        GameObject ufo = null;
        // The UFO is polled once a second for at most 70 seconds; the loop stops as soon as it is
        // found.
        for (int i = 0; i < 70 && ufo == null; i++)
        {
            session.Run("wait 1");
            ufo = GameHost.Find("Ufo(Clone)");
        }
        Assert.NotNull(ufo);
        // It comes in on a straight line that touches the sphere of its height.
        var from = ufo.transform.position;
        session.Run("wait 0.5");
        var way = (ufo.transform.position - from).normalized;
        var height = ufo.GetComponent<Ufo>().Height;
        // The cross product of the start point with the unit direction has the magnitude of the
        // distance from the origin to the flight line, so a value of Height within 0.001 means the
        // line only touches that sphere.
        Assert.InRange(Vector3.Cross(from, way).magnitude, height - 0.001f, height + 0.001f);
        // Arrived above the planet.
        session.Run("wait 2");
        Assert.True(ufo.transform.position.magnitude > Game.Instance.World.Radius);
        var before = Game.Instance.Incremental.Amounts.Select(a => a.Amount).ToArray();
        session.Run("tap Ufo(Clone)");

        Assert.True(MissionsManager.Inst.HasEvent(MissionData.MissionType.TapUFO));
        Assert.True(Gui.Views.UfoBonus.Visible);
        var price = Gui.Views.UfoBonus.PriceText;
        // The rewarded currency is found by matching its sprite to the "Currency" placeholder of
        // the price text.
        var currency = Game.Instance.Incremental.Amounts.First(a => GuiHelper.CurrencySprite(a.Currency) == Shown(price, "Currency"));
        var gained = currency.Amount - before[Game.Instance.Incremental.Amounts.IndexOf(currency)];
        var reward = price.Placeholders.First(p => p.Key == "Amount").BigNum;
        Assert.True(reward > 0);
        // The reward, and at most one building period's income in the same frame.
        Assert.InRange((gained - reward).Value, 0, 10);
    }

    [Fact]
    public void ShopSellsForDiamondsOrPromptsAndGivesTheDailyGiftOnce()
    {
        var session = new GameSession();
        session.Run("click Canvas/MainMenu/Shop/Button");
        // A new game's first gift is due a day later.
        Assert.False(Gui.Views.Shop.GiftSection.activeSelf);
        // The "[3]" suffix picks one of the cloned shop items; its title must read "x3
        // multiplier".
        var multiplier = GameHost.Find("Canvas/Shop/ItemTemplate(Clone)[3]/Button");
        Assert.Equal("x3 multiplier", GameHost.Find("Canvas/Shop/ItemTemplate(Clone)[3]/Title").GetComponent<TMPro.TMP_Text>().text);
        session.Run("click Canvas/Shop/ItemTemplate(Clone)[3]/Button");
        Assert.True(Gui.Views.HardCurrencyPrompt.Visible);
        // Without diamonds the click only opens the prompt, and the multiplier stays at 1.
        Assert.Equal(1, SaveManager.Current.Multiplier);
        session.Run("click Canvas/HardCurrencyPrompt/CloseButton");

        SaveManager.Current.HardCurrency = 30;
        session.Run("click Canvas/Shop/ItemTemplate(Clone)[3]/Button");
        // From 30 diamonds the x3 item leaves 10, so it costs 20, and it raises the multiplier
        // from 1 to 4.
        Assert.Equal(4, SaveManager.Current.Multiplier);
        Assert.Equal(10, SaveManager.Current.HardCurrency);
        // The unindexed item spends the remaining 10 diamonds and shows a 24 hour timewarp.
        session.Run("click Canvas/Shop/ItemTemplate(Clone)/Button");
        Assert.Equal(0, SaveManager.Current.HardCurrency);
        Assert.True(Gui.Views.Timewarp.Visible);
        Assert.Equal("24 hours", Shown(Gui.Views.Timewarp.Time, "Time"));
        session.Run("click Canvas/Timewarp/OkButton");

        // A day later the gift is due, and it is claimed once.
        SaveManager.Current.NextGiftTime = DateTime.Now;
        session.Run("click Canvas/MainMenu/Shop/Button");
        // The shop button is clicked twice after the gift time is moved, and the section is then
        // expected to be active.
        session.Run("click Canvas/MainMenu/Shop/Button");
        Assert.True(Gui.Views.Shop.GiftSection.activeSelf);
        session.Run("click Canvas/Shop/GiftSection/OpenGiftButton");
        Assert.True(Gui.Views.HardCurrencyGifted.Visible);
        Assert.Equal("10", Gui.Views.HardCurrencyGifted.Amount.text);
        Assert.Equal(10, SaveManager.Current.HardCurrency);
        Assert.Equal("10", Shown(Gui.Views.Shop.HardCurrencyText, "Amount"));
        Assert.False(Gui.Views.Shop.GiftSection.activeSelf);
        // A second claim on the same day must leave the balance at 10.
        session.Run("click Canvas/Shop/GiftSection/OpenGiftButton");
        Assert.Equal(10, SaveManager.Current.HardCurrency);
    }

    [Fact]
    public void DiamondStoreSellsOnlyWhatTheStorePaysFor()
    {
        // The huge pack only gets a price for this test; the finally block removes it so other
        // tests do not see it.
        StoreStandIn.Prices["diamonds_huge"] = 19.99m;
        try
        {
            var session = new GameSession();
            session.Run("click Canvas/MainMenu/Shop/Button");
            Assert.Equal("$0.99", Gui.Views.Shop.StarterPackPrice.text);
            var listed = session.Run("click Canvas/Shop/MoreHardCurrency");
            Assert.Contains("+ Canvas/HardCurrencyStore/Huge/Reward {Amount=1000}", listed);
            Assert.Contains("+ Canvas/HardCurrencyStore/Huge/Price \"$19.99\"", listed);
            Assert.Contains("+ Canvas/HardCurrencyStore/Small/Price \"$0.99\"", listed);

            // Unpaid: the processing view shows its error and nothing is granted.
            session.Run("click Canvas/HardCurrencyStore/Small/Button");
            Assert.True(Gui.Views.StoreProcessing.Visible);
            Assert.True(Gui.Views.StoreProcessing.Error.activeSelf);
            Assert.Equal(0, SaveManager.Current.HardCurrency);
            session.Run("click Canvas/StoreProcessing/BackButton");
            Assert.False(Gui.Views.StoreProcessing.Visible);

            StoreStandIn.Pays = true;
            session.Run("click Canvas/HardCurrencyStore/Medium/Button");
            Assert.False(Gui.Views.StoreProcessing.Visible);
            Assert.False(Gui.Views.HardCurrencyStore.Visible);
            Assert.True(Gui.Views.HardCurrencyPurchased.Visible);
            Assert.Equal("150", Gui.Views.HardCurrencyPurchased.Amount.text);
            Assert.Equal(150, SaveManager.Current.HardCurrency);
            Assert.Equal("150", Shown(Gui.Views.Shop.HardCurrencyText, "Amount"));
            session.Run("click Canvas/HardCurrencyPurchased/OkButton");

            // The starter pack adds 100 diamonds (150 to 250) and sets the multiplier to 4.
            session.Run("click Canvas/Shop/StarterPackButton");
            Assert.Equal(250, SaveManager.Current.HardCurrency);
            Assert.Equal(4, SaveManager.Current.Multiplier);
            Assert.True(Gui.Views.Timewarp.Visible);
            // Waiting six seconds passes the autosave interval, so the restarted session loads the
            // 250 diamonds from disk.
            session.Run("wait 6");
            session.Restart();
            Assert.Equal(250, SaveManager.Current.HardCurrency);
        }
        finally
        {
            StoreStandIn.Prices.Remove("diamonds_huge");
        }
    }

    [Fact]
    public void TrackingEventsReachTheirStandIns()
    {
        // Every log message text is collected while the test runs; the handler is removed in
        // finally.
        var log = new List<string>();
        Application.LogCallback record = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += record;
        // The culture is saved so the finally block can undo the de-DE switch below.
        var culture = CultureInfo.CurrentCulture;
        try
        {
            var session = new GameSession();
            // Starting a game already logs an offlineTime design event.
            Assert.Contains(log, l => l.StartsWith("GameAnalytics: NewDesignEvent offlineTime "));

            session.Run("click Canvas/MainMenu/AdBoost/Button");
            session.Run("click Canvas/AdBoost/AdButton");
            Assert.Contains("AppsFlyer: trackRichEvent ad_watched ad_provider=IronSource", log);

            StoreStandIn.Pays = true;
            // A phone that writes a decimal comma still sends the revenue with a dot.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            session.Run("click Canvas/MainMenu/Shop/Button");
            session.Run("click Canvas/Shop/MoreHardCurrency");
            session.Run("click Canvas/HardCurrencyStore/Small/Button");
            Assert.Contains("AppsFlyer: trackRichEvent af_purchase af_content_id=diamonds_small, af_revenue=0.99, af_currency=USD, af_quantity=1", log);

            // Errors logged through Debug.LogError are expected to reach Crashlytics with the same
            // message.
            Debug.LogError("Something broke");
            Assert.Contains("Crashlytics: LogError: Something broke", log);
        }
        finally
        {
            Application.logMessageReceived -= record;
            CultureInfo.CurrentCulture = culture;
        }
    }
}
