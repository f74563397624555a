/*
 * Trade button placed between two neighbouring sites that converts the source building's generated
 * currency into the target building's currency. Setup caches both buildings and wires the repeat
 * button. A click exchanges 10% of the source balance, or repeats the previous amount while clicks
 * come within 0.2 s. Taps play a particle burst aimed at the target's HUD. The owning panel calls
 * UpdateState so the button is enabled only while the source holds some currency.
 */
using UnityEngine;

public class BuildingHUDExchange : BuildingHUDBase
{
    public RepeatButton Button;

    private BuildingBehaviour sourceBehaviour;
    private BuildingBehaviour targetBehaviour;

    private BuildingSite siteTarget;

    private float lastClick;
    private IncrementalAmount lastAmount;

    public void Setup(BuildingSite siteSource, BuildingSite siteTarget)
    {
        this.siteTarget = siteTarget;

        sourceBehaviour  = siteSource.GetComponentInChildren<BuildingBehaviour>();
        targetBehaviour = siteTarget.GetComponentInChildren<BuildingBehaviour>();

        // Listeners are added, not replaced, so each further Setup on the same instance adds
        // another set.
        Button.onClick.AddListener(ButtonClick);
        Button.FirstTap += OnTap;
        Button.RepeatTap += OnTap;

        Update();
    }

    protected override void Update()
    {
        base.Update();
        if (!Game.Instance.Ready)
            return;
        Position(siteTarget.ExchangePivot.position);
    }

    private void ButtonClick()
    {
        float percent = 0.1f;
        IncrementalCurrency currency = sourceBehaviour.Building.GenerationCurrency(Game.Instance.Incremental);
        IncrementalCurrency targetCurrency = targetBehaviour.Building.GenerationCurrency(Game.Instance.Incremental);
        IncrementalAmount amount = Game.Instance.Incremental.GetAmount(currency);
        if (amount.Amount == 0)
            return;

        IncrementalAmount conversionAmount = amount;
        // Rapid clicks reuse the last chunk rather than 10% of a shrinking balance.
        if (Time.time - lastClick < 0.2f)
        {
            conversionAmount = lastAmount;
        }
        else
        {
            // A balance of 57 gives floor(5.7) = 5. A balance of 3 gives floor(0.3) = 0, which is
            // raised to the minimum of 1.
            conversionAmount.Amount = BigNum.Max((conversionAmount.Amount * percent).Floor(), 1);
        }

        // Caps a reused amount at the current balance, e.g. a last amount of 5 with 3 left trades
        // 3.
        conversionAmount.Amount = BigNum.Min(conversionAmount.Amount, amount.Amount);

        Game.Instance.Incremental.Exchange(conversionAmount, targetCurrency);

        lastClick = Time.time;
        lastAmount = conversionAmount;
    }

    public void UpdateState()
    {
        IncrementalCurrency currency = sourceBehaviour.Building.GenerationCurrency(Game.Instance.Incremental);
        IncrementalAmount amount = Game.Instance.Incremental.GetAmount(currency);

        Button.interactable = amount.Amount > 0;
    }

    private void OnTap()
    {
        if (sourceBehaviour == null || targetBehaviour == null)
            return;
        BuildingHUDStats hud = Gui.Views.BuildingStats.GetBuildingHud(sourceBehaviour.Building);
        BuildingHUDStats targetAmountHud = Gui.Views.BuildingStats.GetBuildingHud(targetBehaviour.Building);

        IncrementalCurrency currency = sourceBehaviour.Building.GenerationCurrency(Game.Instance.Incremental);
        IncrementalAmount amount = Game.Instance.Incremental.GetAmount(currency);
        if (amount.Amount > 0)
        {
            UpdateExchangeTargets(hud, targetAmountHud);
            hud.ExchangeTap.Play();
        }
    }

    private void UpdateExchangeTargets(BuildingHUDStats source, BuildingHUDStats target)
    {
        for (int i = 0; i < source.ExchangeSources.Length; i++)
        {
            source.ExchangeSources[i].transform.position = target.ExchangeTarget.transform.position;
        }
    }
}
