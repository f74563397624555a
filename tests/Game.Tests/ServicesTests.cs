using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void PurchaseGrantsOnlyWhatTheStorePays()
    {
        new GameSession();
        var pack = IAPs.Packs[0];
        int diamonds = SaveManager.Current.HardCurrency;
        var results = new List<string>();
        int purchases = 0;
        Action<PurchaseEventArgs> onPurchase = e => purchases++;
        Purchaser.Instance.onPurchase += onPurchase;

        Assert.True(Purchaser.Instance.UseIAPs);
        Assert.Equal("$0.99", Purchaser.Instance.ProductPrice(pack.ProductId));
        Purchaser.Instance.BuyProduct(pack.ProductId, () => results.Add("paid"), () => results.Add("refused"));

        Assert.Equal(new[] { "refused" }, results);
        Assert.Equal(diamonds, SaveManager.Current.HardCurrency);
        Assert.Equal(0, purchases);
        Assert.True(Gui.Views.StoreProcessing.Error.activeSelf);

        StoreStandIn.Pays = true;
        Purchaser.Instance.BuyProduct(pack.ProductId, () => results.Add("paid"), () => results.Add("refused"));
        Purchaser.Instance.onPurchase -= onPurchase;

        Assert.Equal(new[] { "refused", "paid" }, results);
        Assert.Equal(diamonds + pack.Amount, SaveManager.Current.HardCurrency);
        Assert.Equal(1, purchases);
        Assert.False(Gui.Views.StoreProcessing.Visible);
        // The purchase is saved at once: the file read again holds it.
        SaveManager.Current = null;
        Assert.Equal(diamonds + pack.Amount, SaveManager.Current.HardCurrency);
    }

    [Fact]
    public void GiftIsClaimedOnceWhenItsTimeHasCome()
    {
        new GameSession();
        int diamonds = SaveManager.Current.HardCurrency;
        // A new game gets its first gift a day later.
        Assert.False(GiftManager.HasGiftAvailable);

        SaveManager.Current.NextGiftTime = DateTime.Now.AddSeconds(-1);
        Assert.True(GiftManager.HasGiftAvailable);
        var gift = GiftManager.ClaimGift();

        Assert.Equal(diamonds + gift.HardCurrencyAmount, SaveManager.Current.HardCurrency);
        Assert.True(gift.HardCurrencyAmount > 0);
        Assert.False(GiftManager.HasGiftAvailable);
    }

    [Fact]
    public void SceneBatchCallsBackEveryScenesRoot()
    {
        var session = new GameSession();
        HostLoop.RegisterScene("BatchA", -1, () => new GameObject("RootA"));
        HostLoop.RegisterScene("BatchB", -1, () => new GameObject("RootB"));
        var roots = new List<string>();
        var batch = new Pomelo.SceneLoader.SceneLoader.RequestBatch(Pomelo.SceneLoader.SceneLoader.Context.Game);
        batch.AddScene("BatchA", root => roots.Add(root.name));
        batch.AddScene("BatchB", root => roots.Add(root.name));

        Game.Instance.StartCoroutine(batch.WaitUntilDone());
        session.Run("wait 0.2");

        Assert.Equal(new[] { "RootA", "RootB" }, roots);
        // Loaded beside the game, not in its place.
        Assert.NotNull(Game.Instance);
        Assert.True(Gui.Views.TopBar.Visible);
    }
}
