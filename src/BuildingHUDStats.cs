/*
 * Per-building stats HUD that follows its building on screen and shows its currency total,
 * generation rate, level and improvement cost. Update runs a fading timer for slow generators or a
 * looping timeline for fast ones and fills the level-progress graphic. On Workplace1 only, it also
 * opens the hold and tap tutorials. The owning panel calls UpdateState whenever incremental values
 * change. The improve button buys one upgrade per press and counts held presses for missions and
 * the hold tutorial. LevelUp opens the level-up panel only when a level iteration changes.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public class BuildingHUDStats : BuildingHUDBase
{
    public TextSource Total;
    public TextSource GenerationContinuous;
    public TextSource GenerationDiscrete;

    public TextSource CurrentLevel;

    public TextSource LevelUpCost;

    public Image Currency;
    public Image CostCurrency;
    public Graphic Timer;

    public PlayableDirector ContinuousTimer;
    public PlayableDirector LeveUpTimeline;
    public PlayableDirector GenerationUpgradeTimeline;
    public PlayableDirector GenerationTimeline;
    public PlayableDirector CostHighlightTimeline;
    public PlayableDirector RateHighlightTimeline;
    public PlayableDirector TapBuildingTutorialTimelineExit;

    public TextSource GenerationTimelineCurrency;

    public Graphic LevelProgress;

    public Building Building;
    private double lastSecondsSinceLastGeneration;

    public Button ImproveButton;
    public Button LevelUpButton;

    public GameObject TapTutorial;
    public GameObject HoldTutorial;
    public GameObject BuildingTapTutorial;

    public float HoldTime = 0.3f;
    /// <summary>
    /// Number of upgrades the hold tutorial asks for, and the number the player must be able to
    /// afford together before it appears.
    /// </summary>
    private int holdTutorialUpdates = 10;

    public AudioEvent[] CurrencyAudio;
    public AudioSource CurrencyAudioSource;

    private int holdTutorialCount = 0;

    public ParticleSystem ExchangeTap;
    public Transform[] ExchangeSources;
    public Transform ExchangeTarget;

    public BuildingBehaviour BuildingBehaviour;

    public BuildingSite Site;

    /// <summary>
    /// Time of the last improve press; presses less than HoldTime apart belong to one hold.
    /// </summary>
    private float m_LastHold = 0f;
    private int m_HoldAmount = 0;

    public override void Start()
    {
        base.Start();

        TapTutorial.SetActive(false);
        HoldTutorial.SetActive(false);
        BuildingTapTutorial.SetActive(false);

        ImproveButton.onClick.AddListener(Improve);
        LevelUpButton.onClick.AddListener(LevelUp);
    }

    public void Setup(BuildingSite site, Building building)
    {
        Building = building;
        Site = site;
        BuildingBehaviour = Site.GetComponentInChildren<BuildingBehaviour>();
        UpdateState();
        Update();
    }

    protected override void Update()
    {
        base.Update();
        if (!Game.Instance.Ready)
            return;
        if (Building == null || BuildingBehaviour == null)
            return;
        Position(BuildingBehaviour.StatsPivot.position);
        // Periods above 1.5 s show the discrete timer; shorter ones use the continuous timeline.
        if (Building.GenerationPeriod > 1.5)
        {
            Timer.enabled = true;
            if (ContinuousTimer.state == PlayState.Playing)
                ContinuousTimer.Stop();
            Color color = Timer.color;
            // Timer opacity follows progress through the period, e.g. 3 s into a 4 s period gives
            // 0.75.
            color.a = Mathf.Clamp01((float)(Building.SecondsSinceLastGeneration / Building.GenerationPeriod));
            Timer.color = color;
            // A drop in elapsed time means a generation just happened, so the generation animation
            // plays once per cycle.
            if ((Building.SecondsSinceLastGeneration < lastSecondsSinceLastGeneration) && GenerationTimeline != null)
            {
                GenerationTimeline.Play();
                GenerationTimelineCurrency.SetString("Currency", GuiHelper.CurrencySprite(Building.GenerationCurrency(Game.Instance.Incremental)));
            }
            lastSecondsSinceLastGeneration = Building.SecondsSinceLastGeneration;
        }
        else
        {
            Timer.enabled = false;
            if (ContinuousTimer.state != PlayState.Playing)
                ContinuousTimer.Play();
        }

        //Update Level Progress
        Color c = LevelProgress.color;
        // Opacity follows iteration progress, and the graphic is hidden at zero.
        c.a = Building.LevelIterationProgress;
        LevelProgress.color = c;
        LevelProgress.enabled = Building.LevelIterationProgress > 0;

        if (Building.BuildingType.Name == "Workplace1")
        {
            // Appears only after the start tutorial, and only once holdTutorialUpdates (10)
            // upgrades are affordable together; holdTutorialCount then counts presses down in
            // Improve.
            if (!SaveManager.Current.HoldTutorialComplete && !HoldTutorial.activeSelf && SaveManager.Current.StartTutorialComplete)
            {
                if (CanAffordMultipleUpdates())
                {
                    holdTutorialCount = holdTutorialUpdates;
                    HoldTutorial.SetActive(true);
                }

            }
            if (!SaveManager.Current.TapBuildingTutorialComplete && SaveManager.Current.HoldTutorialComplete && SaveManager.Current.NewTechTutorialComplete && !BuildingTapTutorial.activeSelf)
            {

                if (SaveManager.Current.PlayTime > 20 * 60)
                {
                    BuildingTapTutorial.SetActive(true);
                }

            }
        }
    }

    /// <summary>
    /// Total cost to improve a type from its current level up to aLevel, summed in the currency of
    /// the next level's price; an unbuilt type counts as level 0. For example, level 3 with aLevel
    /// 5 sums the costs of levels 4 and 5. An aLevel at or below the current level returns amount
    /// 0.
    /// </summary>
    public static IncrementalAmount UpgradeCostToLevel(BuildingType aBuildingType, int aLevel)
    {
        Building bldg = Game.Instance.Incremental.GetBuildingOfType(aBuildingType);
        int currLevel = 0;
        if (bldg != null)
            currLevel = bldg.ImprovementLevel;
        IncrementalAmount basePrice = aBuildingType.ImproveCostAtLevel(currLevel + 1);
        if (currLevel >= aLevel)
        {
            basePrice.Amount = 0;
            return basePrice;
        }


        for (int i = currLevel + 2; i <= aLevel; i++)
        {
            Debug.Log("Level: "+i+", "+ basePrice.Amount);
            basePrice.Amount += aBuildingType.ImproveCostAtLevel(i).Amount;
        }
        return basePrice;
    }

    /// <summary>
    /// Sums the next holdTutorialUpdates level costs and checks them as one price, e.g. at level 4
    /// it adds levels 5 through 14.
    /// </summary>
    bool CanAffordMultipleUpdates()
    {
        IncrementalAmount upgradeCost = Building.BuildingType.ImproveCostAtLevel(Building.ImprovementLevel + 1);
        for (int i = Building.ImprovementLevel + 2; i <= Building.ImprovementLevel + holdTutorialUpdates; i++)
        {
            upgradeCost.Amount += Building.BuildingType.ImproveCostAtLevel(i).Amount;
        }
        return Game.Instance.Incremental.CanAfford(upgradeCost);
    }

    /// <summary>
    /// Runs after every Update, so the HUD is placed again after this frame's movement.
    /// </summary>
    private void LateUpdate()
    {
        if (!Game.Instance.Ready)
            return;
        if (Building == null || BuildingBehaviour == null)
            return;
        Position(BuildingBehaviour.StatsPivot.position);
    }

    public void UpdateState()
    {
        IncrementalCurrency genCurrency = Building.GenerationCurrency(Game.Instance.Incremental);
        Currency.sprite = Game.Instance.GetCurrencySprite(genCurrency);
        if (Game.Instance.Incremental.UseSingleCurrency)
        {
            Total.gameObject.SetActive(false);
        }
        else
        {
            Total.gameObject.SetActive(true);
            Total.SetBigNumShort("Total", Game.Instance.Incremental.GetAmount(genCurrency).Amount);
            Total.Apply();
        }

        GuiHelper.FormatGenerationNoCurrency(GenerationContinuous, GenerationDiscrete, Building.GenerationPerPeriod(Game.Instance.Incremental), Building.GenerationPeriod);

        CurrentLevel.SetInteger("Level", Building.ImprovementLevel);
        CurrentLevel.Apply();

        IncrementalAmount upgradeCost = Game.Instance.Incremental.GetPrice(Building.BuildingType.IncrementalUpgrade);
        CostCurrency.sprite = Game.Instance.GetCurrencySprite(upgradeCost.Currency);
        LevelUpCost.SetString("Currency", GuiHelper.CurrencySprite(upgradeCost.Currency));
        LevelUpCost.SetBigNumShort("Amount", upgradeCost.Amount);
        LevelUpCost.Apply();
        ImproveButton.interactable = Game.Instance.Incremental.CanBuy(Building.BuildingType.IncrementalUpgrade);
        ImproveButton.GetComponent<Image>().raycastTarget = ImproveButton.interactable;

        // Toggles only when the state differs, avoiding repeated SetActive calls.
        if (LevelUpButton.gameObject.activeSelf != Building.CanLevelUp)
        {
            LevelUpButton.gameObject.SetActive(Building.CanLevelUp);
        }
    }

    public void Tap()
    {
        // Ignored while the exit timeline is already playing, so repeated taps do not restart it.
        if (BuildingTapTutorial.activeSelf && (TapBuildingTutorialTimelineExit.state != PlayState.Playing))
        {
            TapBuildingTutorialTimelineExit.Play();
            SaveManager.Current.TapBuildingTutorialComplete = true;
        }
    }

    void Improve()
    {
        if (Building == null)
            return;
        if (!Game.Instance.Incremental.CanBuy(Building.BuildingType.IncrementalUpgrade))
            return;
        if (HoldTutorial.activeSelf)
        {
            holdTutorialCount--;
            if (holdTutorialCount <= 0)
            {
                HoldTutorial.SetActive(false);
                SaveManager.Current.HoldTutorialComplete = true;
            }
        }

        // A gap longer than HoldTime starts a new hold: the count resets and the mission's hold
        // record for this type is cleared before this press is registered.
        if (Time.time - m_LastHold > HoldTime)
        {
            m_HoldAmount = 0;
            MissionsManager.Inst.ClearBuildingHold(Building.BuildingTypeName);
        }

        MissionsManager.Inst.RegisterBuildingHold(Building.BuildingTypeName);
        m_HoldAmount++;

        m_LastHold = Time.time;
        
        Game.Instance.Incremental.Buy(Building.BuildingType.IncrementalUpgrade);

        LeveUpTimeline.Stop();
        LeveUpTimeline.Play();
        // In single-currency mode the Dollars sound is used; otherwise the index is the cost
        // currency. Out-of-range indices play nothing.
        int currencyIndex = (Game.Instance.Incremental.UseSingleCurrency ? (int)IncrementalCurrency.Dollars : (int)Building.BuildingType.CostCurrency);
        if (currencyIndex < CurrencyAudio.Length)
        {
            // Skipped while the source is still playing, so fast presses do not stack the sound.
            if (CurrencyAudio[currencyIndex] != null && CurrencyAudioSource.isPlaying == false)
            {
                CurrencyAudio[currencyIndex].Play(CurrencyAudioSource, 0);
            }
        }
    }

    public void LevelUp()
    {
        // Comparing the iteration counts before and after opens the panel only when LevelUp really
        // advanced an iteration.
        int levelIterations = Building.LevelIterations;
        Building.LevelUp();
        if (levelIterations != Building.LevelIterations)
        {
            Gui.Views.BuildingLevelUp.Push(BuildingBehaviour, Site);
        }
    }
}
