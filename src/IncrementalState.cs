/*
 * Tracks an incremental game's progress: per-currency balances, owned buildings, spawned dinos,
 * tech and generic unlock states, and banked prestige points, plus the rules for pricing, buying,
 * exchanging and time-based income. A purchase flows through Buy, which checks CanBuy, charges
 * GetPrice, then lets Unlock change the lists and raise OnUnlock and OnChange. Update splits
 * elapsed time into an ad-boosted slice and a normal slice, and runs UpdateMultipliers before each
 * Step so building output and auto taps use fresh multipliers. Prestige turns current income into
 * points and clears progress, while Serialize and Deserialize persist the state by key.
 */
using Pomelo.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IncrementalState : IKeyBasedSerializable
{
    /// <summary>
    /// Names of the generic states read by the lazy MoonState and MarsState getters.
    /// </summary>
    public const string MOON_STATE_NAME = "MoonRocket";
    public const string MARS_STATE_NAME = "MarsPortal";
    /// <summary>
    /// Raised after clicks, exchanges, unlocks, prestige, and any Update whose steps paid out
    /// currency.
    /// </summary>
    [NonSerialized]
    public Action OnChange;
    [NonSerialized]
    public Action<IncrementalUpgrade> OnUnlock;
    /// <summary>
    /// Seconds accumulated since the last auto-tap payout. Serialize and Deserialize write and read
    /// it by key, so it is kept despite NonSerialized.
    /// </summary>
    [NonSerialized]
    public double autoTapSeconds;
    /// <summary>
    /// Cache for MoonState. Prestige sets it back to null because the object it points to leaves
    /// GenericStates when that list is cleared.
    /// </summary>
    [NonSerialized]
    GenericState m_MoonState;
    [NonSerialized]
    GenericState m_MarsState;

    /// <summary>
    /// The constructor creates one entry per currency. IncrementAmount and SetAmount only update
    /// existing entries, so an amount in a currency missing from this list is dropped.
    /// </summary>
    public List<IncrementalAmount> Amounts = new List<IncrementalAmount>();
    public List<DinoState> DinoStates = new List<DinoState>();
    public List<Building> Buildings = new List<Building>();
    public List<TechState> TechStates = new List<TechState>();
    public List<GenericState> GenericStates = new List<GenericState>();
    public BigNum PrestigePoints = 0;
    /// <summary>
    /// Set by Update before each time slice and read by CurrentMultiplier to decide whether the ad
    /// boost counts.
    /// </summary>
    bool applyAdMultiplier;

    /// <summary>
    /// Recomputed by UpdateMultipliers, and also restored by Deserialize.
    /// </summary>
    public BigNum AutoTapsPerSecond { get; private set; }
    public BigNum TapsMultiplier { get; private set; }

    /// <summary>
    /// Reading this getter goes through GetGenericState, which appends a default entry when none
    /// exists, so a read can grow GenericStates.
    /// </summary>
    GenericState MoonState
    {
        get
        {
            if(m_MoonState == null)
            {
                m_MoonState = GetGenericState(MOON_STATE_NAME);
            }
            return m_MoonState;
        }
    }

    /// <summary>
    /// Because GetGenericState never returns null, reading MarsAvailable makes sure a MarsPortal
    /// entry exists.
    /// </summary>
    GenericState MarsState
    {
        get
        {
            if (m_MarsState == null)
            {
                m_MarsState = GetGenericState(MARS_STATE_NAME);
            }
            return m_MarsState;
        }
    }

    /// <summary>
    /// Linear search by name. On a miss it appends a new state, so the result is never null and
    /// repeated calls with the same name return the same object.
    /// </summary>
    public GenericState GetGenericState(string stateName)
    {
        for (int i = 0; i < GenericStates.Count; i++)
        {
            if (GenericStates[i].Name == stateName)
            {
                return GenericStates[i];
            }
        }

        GenericState genericState = new GenericState() { Name = stateName };
        GenericStates.Add(genericState);
        return genericState;
    }

    public IncrementalState()
    {
        // By default, we initialize amounts for all currencies
        for (int i = 0; i < (int)IncrementalCurrency.Count; i++)
        {
            Amounts.Add(new IncrementalAmount((IncrementalCurrency)i, 0));
        }
    }

    /// <summary>
    /// Copies the scalar values, adds the existing Amounts entries, and clones each building, dino,
    /// tech and generic state through its own Clone. Event handlers, the cached moon and mars
    /// states, and applyAdMultiplier are not carried over.
    /// </summary>
    public IncrementalState Clone()
    {
        IncrementalState state = new IncrementalState();
        state.PrestigePoints = PrestigePoints;
        state.AutoTapsPerSecond = AutoTapsPerSecond;
        state.TapsMultiplier = TapsMultiplier;
        state.autoTapSeconds = this.autoTapSeconds;
        // Removes the zero entries the constructor just added, so the source's entries replace
        // them instead of appearing twice.
        state.Amounts.Clear();
        foreach (var amount in Amounts)
        {
            state.Amounts.Add(amount);
        }
        foreach (var building in Buildings)
        {
            state.Buildings.Add(building.Clone());
        }
        foreach (var dinoState in DinoStates)
        {
            state.DinoStates.Add(dinoState.Clone());
        }
        foreach (var tech in TechStates)
        {
            state.TechStates.Add(tech.Clone());
        }
        foreach (var generic in GenericStates)
        {
            state.GenericStates.Add(generic.Clone());
        }

        return state;
    }

    public void Serialize(KeyBasedSerializer serializer)
    {
        // BigNum values are stored as their double Value.
        serializer.AddDouble("PrestigePoints", PrestigePoints.Value);
        serializer.AddDouble("AutoTapsPerSecond", AutoTapsPerSecond.Value);
        serializer.AddDouble("TapsMultiplier", TapsMultiplier.Value);
        serializer.AddDouble("autoTapSeconds", autoTapSeconds);
        serializer.AddList("Amounts", Amounts);
        serializer.AddList("Buildings", Buildings);
        serializer.AddList("DinoStates", DinoStates);
        serializer.AddList("TechStates", TechStates);

        // Makes sure a list is always written under this key, even an empty one.
        if(GenericStates == null)
        {
            GenericStates = new List<GenericState>();
        }
        serializer.AddList("GenericStates", GenericStates);
    }
    /// <summary>
    /// Missing numeric keys read as 0, so TapsMultiplier stays 0 and Click credits nothing until
    /// Update runs UpdateMultipliers. Every list is replaced with what the deserializer returns.
    /// </summary>
    public void Deserialize(KeyBasedDeserializer deserializer)
    {
        PrestigePoints = new BigNum(deserializer.ReadDouble("PrestigePoints", 0));
        AutoTapsPerSecond = new BigNum(deserializer.ReadDouble("AutoTapsPerSecond", 0));
        TapsMultiplier = new BigNum(deserializer.ReadDouble("TapsMultiplier", 0));
        autoTapSeconds = deserializer.ReadDouble("autoTapSeconds", 0);
        Amounts = deserializer.ReadList<IncrementalAmount>("Amounts");
        Buildings = deserializer.ReadList<Building>("Buildings");
        DinoStates = deserializer.ReadList<DinoState>("DinoStates");
        TechStates = deserializer.ReadList<TechState>("TechStates");
        GenericStates = deserializer.ReadList<GenericState>("GenericStates");
    }

    public void Click(int count = 1)
    {
        // Credits TapsMultiplier × count taps through IncrementAmount. With a multiplier of 2.5
        // and count 3, Round gets 7.5. Once Money is unlocked, the taps are converted to dollars.
        IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, (TapsMultiplier* count).Round()));

        if (OnChange != null) OnChange();
    }

    /// <summary>
    /// Once the Money tech is unlocked, prices in GetPrice and every credit in IncrementAmount are
    /// converted to dollars.
    /// </summary>
    public bool UseSingleCurrency
    {
        get
        {
            return IsTechUnlocked("Money");
        }
    }

    public bool UseBartering
    {
        get
        {
            // Bartering stops counting as soon as Money is unlocked.
            return IsTechUnlocked("Bartering") && !UseSingleCurrency;
        }
    }

    public bool MoonAvailable
    {
        get
        {
            return IsTechUnlocked("Rockets");
        }
    }

    public bool MarsAvailable
    {
        get
        {
            return MarsState != null && MarsState.Unlocked;
        }
    }

    /// <summary>
    /// Builds the price by upgrade type. An unrecognized type keeps the zero Invalid price, which
    /// Buy does not charge.
    /// </summary>
    public IncrementalAmount GetPrice(IncrementalUpgrade upgrade)
    {
        IncrementalAmount price = new IncrementalAmount(IncrementalCurrency.Invalid, BigNum.Zero);

        if (upgrade.Type == IncrementalUpgradeType.Tech)
        {
            Tech tech = ResourceList<Tech, Techs>.ByName(upgrade.Name);
            price = tech.Cost;
        }
        else if (upgrade.Type == IncrementalUpgradeType.Building)
        {
            BuildingType buildingType = ResourceList<BuildingType, BuildingTypes>.ByName(upgrade.Name);
            Building building = GetBuildingOfType(buildingType);
            // A building not yet owned is priced at level 0.
            int level = building == null ? 0 : building.ImprovementLevel;
            price = buildingType.ImproveCostAtLevel(level);
        }
        else if (upgrade.Type == IncrementalUpgradeType.Dino)
        {

            // Dino prices are indexed by how many dinos exist. DinosTotal grows by one on each
            // dino unlock, so each purchase moves to the next entry.
            int currentDinos = DinosTotal;

            if(currentDinos < GameVars.DinoCosts.Count)
            {
                price = GameVars.DinoCosts[currentDinos];
            }
            else
            {
                // Past the end of the table, the last entry is combined through BigNum's ^
                // operator with an exponent of (dinos − table count + 1). For example, with 5
                // table entries and 7 dinos, the exponent is 3.
                price = GameVars.DinoCosts[GameVars.DinoCosts.Count - 1];
                price.Amount *= (BigNum)GameVars.DinoCostMultiplier(currentDinos) ^ (BigNum)(currentDinos - GameVars.DinoCosts.Count + 1);
            }
        }
        else if(upgrade.Type == IncrementalUpgradeType.Generic)
        {
            GenericResource resource = ResourceList<GenericResource, GenericResources>.ByName(upgrade.Name);
            price = resource.Cost;
        }

        // The conversion is skipped for an Invalid price, so an unpriced upgrade stays unpriced.
        if (UseSingleCurrency && price.Currency != IncrementalCurrency.Invalid)
        {
            price = AmountToCurrency(price, IncrementalCurrency.Dollars);
        }

        return price; 
    }

    public IncrementalAmount AmountToCurrency(IncrementalAmount amount, IncrementalCurrency currency)
    {
        // Multiplies by the ratio of the two table rates, then rounds. With a source rate of 2 and
        // a target rate of 8, 40 units become 40 × 0.25 = 10.
        var rate = ExchangeRate(amount.Currency, currency);
        return new IncrementalAmount(currency, (amount.Amount * rate).Round());
    }

    /// <summary>
    /// An age counts as unlocked when every tech of the age listed just before it is unlocked. The
    /// loop stops at the matching name. If no age matches, the last listed age becomes the one
    /// checked. An age with no techs counts as complete.
    /// </summary>
    public bool AgeUnlocked(Age age)
    {
        Age previousAge = null;
        for (int i = 0; i < ResourceList<Age, Ages>.List.Length; i++)
        {
            if (ResourceList<Age, Ages>.List[i].Name == age.Name)
            {
                break;
            }
            previousAge = ResourceList<Age, Ages>.List[i];
        }

        if (previousAge == null) // First age always unlocked
        {
            return true;
        }

        for (int i = 0; i < ResourceList<Tech, Techs>.List.Length; i++)
        {
            Tech tech = ResourceList<Tech, Techs>.List[i];
            if (tech.Age == previousAge.Name)
            {
                if (!IsTechUnlocked(tech.Name))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Runs the same completeness test as AgeUnlocked, but the caller passes the earlier age
    /// directly.
    /// </summary>
    public bool NextAgeUnlocked(Age previousAge)
    {
        if(previousAge == null)
        {
            return true;
        }

        for (int i = 0; i < ResourceList<Tech, Techs>.List.Length; i++)
        {
            Tech tech = ResourceList<Tech, Techs>.List[i];
            if (tech.Age == previousAge.Name)
            {
                if (!IsTechUnlocked(tech.Name))
                {
                    return false;
                }
            }
        }

        // Every tech of the previous age is unlocked.
        return true;
    }

    public Age LastUnlockedAge()
    {
        // Reads List[0], so the Ages list must not be empty. The first age passes AgeUnlocked, so
        // the result is at least that age.
        Age lastUnlocked = ResourceList<Age, Ages>.List[0];
        for (int i = 0; i < ResourceList<Age, Ages>.List.Length; i++)
        {
            Age age = ResourceList<Age, Ages>.List[i];
            if (!AgeUnlocked(age))
            {
                break;
            }
            lastUnlocked = age;
        }

        return lastUnlocked;
    }

    /// <summary>
    /// Returns the first locked age in list order, or null when every age is unlocked.
    /// </summary>
    public Age NextAge()
    {
        for (int i = 0; i < ResourceList<Age, Ages>.List.Length; i++)
        {
            Age age = ResourceList<Age, Ages>.List[i];
            if (!AgeUnlocked(age))
            {
                return age;
            }
        }

        return null;
    }

    /// <summary>
    /// Like GetGenericState, this creates and appends a state on a miss. CanBuy calls it, so merely
    /// checking a tech adds an entry for it.
    /// </summary>
    public TechState GetTechState(string name)
    {
        for (int i = 0; i < TechStates.Count; i++)
        {
            if (TechStates[i].Name == name)
            {
                return TechStates[i];
            }
        }
        
        TechState state = new TechState() { Name = name };
        TechStates.Add(state);
        return state;
    }

    /// <summary>
    /// Read-only lookup: a tech with no entry counts as locked, and no entry is created.
    /// </summary>
    public bool IsTechUnlocked(string name)
    {
        for (int i = 0; i < TechStates.Count; i++)
        {
            if (TechStates[i].Name == name)
            {
                return TechStates[i].Unlocked;
            }
        }

        return false;
    }

    public bool IsGenericUnlocked(string name)
    {
        for (int i = 0; i < GenericStates.Count; i++)
        {
            if (GenericStates[i].Name == name)
            {
                return GenericStates[i].Unlocked;
            }
        }

        return false;
    }

    /// <summary>
    /// Rejects Invalid upgrades and techs already unlocked. It then requires every tech of the age
    /// before the tech's age, and finally checks affordability of the current price.
    /// </summary>
    public bool CanBuy(IncrementalUpgrade upgrade)
    {
        if(upgrade.IsInvalid)
        {
            return false;
        }

        if (upgrade.Type == IncrementalUpgradeType.Tech)
        {
            TechState tState = GetTechState(upgrade.Name);
            if (tState.Unlocked)
            {
                return false;
            }

            // Previous age must be unlocked in full before unlocking a tech from the next age
            Age previousAge = null;
            // For a tech in the first age, or whose age is not listed, previousAge stays null and
            // no age requirement applies.
            for (int i = 0; i < ResourceList<Age,Ages>.List.Length;i++)
            {
                if (ResourceList<Age, Ages>.List[i].Name == tState.Tech.Age)
                {
                    if(i > 0)
                    {
                        previousAge = ResourceList<Age, Ages>.List[i - 1];
                    }
                    break;
                }
            }

            if(previousAge != null)
            {

                for (int i = 0; i < ResourceList<Tech, Techs>.List.Length; i++)
                {
                    Tech tech = ResourceList<Tech, Techs>.List[i];
                    if (tech.Age == previousAge.Name)
                    {
                        if (!IsTechUnlocked(tech.Name))
                        {
                            return false;
                        }
                    }
                }
            }
        }

        return CanAfford(GetPrice(upgrade));
    }

    public bool CanAfford(IncrementalAmount amount)
    {
        // Affordable when the price is not above the balance. A currency absent from Amounts
        // counts as a zero balance, so only a price of zero or less passes.
        if (amount.Amount > GetAmount(amount.Currency).Amount) return false; else return true;
    }

    public IncrementalAmount GetAmount(IncrementalCurrency currency)
    {
        for (int i = 0; i < Amounts.Count; i++)
        {
            if (Amounts[i].Currency == currency)
            {
                return Amounts[i];
            }
        }

        // The zero amount returned here is not added to Amounts.
        return new IncrementalAmount(currency, BigNum.Zero);
    }

    /// <summary>
    /// Negative amounts subtract, which is how Buy and Exchange charge. Nothing here stops a
    /// balance from going below zero.
    /// </summary>
    public void IncrementAmount(IncrementalAmount amount)
    {
        if (UseSingleCurrency && amount.Currency != IncrementalCurrency.Dollars)
        {
            amount = AmountToCurrency(amount, IncrementalCurrency.Dollars);
        }

        // Only the first matching entry is updated. If no entry matches, the amount is discarded.
        for (int i = 0; i < Amounts.Count; i++)
        {
            if (Amounts[i].Currency == amount.Currency)
            {
                var am = Amounts[i];
                am.Amount += amount.Amount;
                Amounts[i] = am;
                break;
            }
        }
    }

    /// <summary>
    /// Replaces the balance outright. A currency absent from Amounts is ignored.
    /// </summary>
    public void SetAmount(IncrementalAmount amount)
    {
        for (int i = 0; i < Amounts.Count; i++)
        {
            if (Amounts[i].Currency == amount.Currency)
            {
                Amounts[i] = amount;
                break;
            }
        }
    }

    public void Exchange(IncrementalAmount sourceAmount, IncrementalCurrency currencyTarget)
    {
        // Refuses to spend more than the balance, logs the error, and leaves balances unchanged.
        if(sourceAmount.Amount > GetAmount(sourceAmount.Currency).Amount)
        {
            Debug.LogError("Trying to exchange currency with insufficient funds");
            return;
        }

        // The rate is read before the debit. The debit goes through IncrementAmount, so under the
        // single-currency rule it also turns into dollars.
        var rate = ExchangeRate(sourceAmount.Currency, currencyTarget);
        IncrementAmount(-sourceAmount);
        IncrementAmount(new IncrementalAmount(currencyTarget, (sourceAmount.Amount * rate).Round()));

        if (OnChange != null) OnChange();
    }

    public void Buy(IncrementalUpgrade upgrade)
    {
        if (!CanBuy(upgrade))
        {
            Debug.LogError("Trying to buy upgrade that can't be bought " + upgrade);
            return;
        }
        // The price is read before Unlock, because Unlock raises the building level or the dino
        // count and would change the next GetPrice result.
        IncrementalAmount price = GetPrice(upgrade);
        if(price.Currency != IncrementalCurrency.Invalid)
        {
            IncrementAmount(-price);
        }
        Unlock(upgrade);

        // Records the price in dollars regardless of the currency actually paid.
        EventRecorder.AddUnlockEvent(upgrade, AmountToCurrency(price, IncrementalCurrency.Dollars).Amount);
    }

    /// <summary>
    /// Applies an upgrade without checking price or prerequisites; Buy does those checks. A dino
    /// unlock always appends a new state, so owning the same dino more than once is allowed.
    /// </summary>
    public void Unlock(IncrementalUpgrade upgrade)
    {
        if (upgrade.Type == IncrementalUpgradeType.Dino)
        {
            MissionsManager.Inst.MissionEvent(MissionData.MissionType.DinoSpawn);

            Dino dino = ResourceList<Dino, Dinos>.ByName(upgrade.Name);
            // The dino's multipliers are frozen against the current state when it spawns.
            DinoState dinoState = new DinoState() { Name = upgrade.Name, Multipliers = CopyAndFreeze(dino.Multipliers) };
            DinoStates.Add(dinoState);
        }
        else if (upgrade.Type == IncrementalUpgradeType.Building)
        {
            BuildingType buildingType = ResourceList<BuildingType, BuildingTypes>.ByName(upgrade.Name);
            Building building = GetBuildingOfType(buildingType);
            // A building already owned gains a level. Otherwise it is added as a new building.
            if(building != null)
            {
                building.ImprovementLevel++;
            }
            else
            {
                building = new Building() { BuildingTypeName = upgrade.Name };
                Buildings.Add(building);
            }
            MissionsManager.Inst.RegisterBuildingLevel(upgrade.Name);
            DinoAnalytics.RegisterBuildingLevelEvent(building);
        }
        else if (upgrade.Type == IncrementalUpgradeType.Tech)
        {
            // The exchange loop runs before the tech is marked unlocked. While UseSingleCurrency
            // is still false, each exchange debits its own currency instead of converting the
            // debit to dollars.
            if(upgrade.Name == "Money")
            {
                for (int i = 0; i < (int)IncrementalCurrency.Count; i++)
                {
                    this.Exchange(GetAmount((IncrementalCurrency)i), IncrementalCurrency.Dollars);
                }
            }

            TechState tState = GetTechState(upgrade.Name);
            tState.Unlocked = true;
            // The tech's multiplier is frozen at unlock time and stored on its state, and
            // UpdateMultipliers reads that stored copy.
            tState.Multiplier = tState.Tech.Multiplier.CopyAndFreeze(this);
        }
        else if (upgrade.Type == IncrementalUpgradeType.Generic)
        {

            GenericState genericState = GetGenericState(upgrade.Name);
            genericState.Unlocked = true;
        }

        if (OnUnlock != null) OnUnlock(upgrade);
        if (OnChange != null) OnChange();
    }

    /// <summary>
    /// Returns one frozen multiplier per input, in the same order, each frozen against this state.
    /// </summary>
    IncrementalMultiplierFrozen[] CopyAndFreeze(IncrementalMultiplier[] multipliers)
    {
        IncrementalMultiplierFrozen[] result = new IncrementalMultiplierFrozen[multipliers.Length];
        for (int i = 0; i < multipliers.Length; i++)
        {
            result[i] = multipliers[i].CopyAndFreeze(this);
        }
        return result;
    }

    /// <summary>
    /// Returns the first building whose BuildingType equals the given one, or null when none does.
    /// </summary>
    public Building GetBuildingOfType(BuildingType type)
    {
        for (int i = 0; i < Buildings.Count; i++)
        {
            if(type == Buildings[i].BuildingType)
            {
                return Buildings[i];
            }
        }
        return null;
    }

    public bool CanPrestige()
    {
        // The multiplier is at least 1, so this holds once at least 2 points would be generated.
        return this.MultiplierForPrestigePoints(PrestigePointsGenerated) >= 2;
    }

    public BigNum PrestigePointsGenerated
    {
        get
        {
            // Points are log base 1.2 of (income per second ÷ current multiplier), divided by 30.
            // A ratio of 1.2^60 gives 60 / 30 = 2, the CanPrestige threshold. Ratios below 1 give
            // negative points.
            return (Math.Log(CurrencyPerSecond.Value / CurrentMultiplier.Value, 1.2) / 30);
        }
    }

    public BigNum MultiplierForPrestigePoints(BigNum points)
    {
        // Points map directly to a multiplier, with a floor of 1.
        return BigNum.Max(1, points);
    }

    public BigNum PrestigeMultiplier
    {
        get
        {
            return this.MultiplierForPrestigePoints(this.PrestigePoints);
        }
    }

    public BigNum CurrentMultiplier
    {
        get
        {
            // Multiplies the prestige multiplier, the saved multiplier (at least 1), and the ad
            // boost. The ad boost counts only while Update has set applyAdMultiplier.
            return PrestigeMultiplier * Mathf.Max(1, SaveManager.Current.Multiplier) * (applyAdMultiplier ? SaveManager.Current.AdBoostMultiplier : 1);
        }
    }

    public void Prestige()
    {
        if (!CanPrestige())
        {
            Debug.LogError("Tried to prestige when not possible");
            return;
        }

        // Read once, before anything is cleared, because clearing buildings would drop
        // CurrencyPerSecond and change the result.
        var pointsGenerated = PrestigePointsGenerated;
        DinoAnalytics.RegisterResetEvent((float)pointsGenerated.Value);

        PrestigePoints += pointsGenerated;

        DinoStates.Clear();
        Buildings.Clear();
        TechStates.Clear();
        GenericStates.Clear();
        // Clearing the caches makes the lazy getters create fresh entries in the emptied
        // GenericStates.
        m_MarsState = null;
        m_MoonState = null;

        // Balances go to zero but the per-currency entries stay, so IncrementAmount still finds
        // them. AutoTapsPerSecond and TapsMultiplier are recomputed on the next Update.
        for (int i = 0; i < Amounts.Count; i++)
        {
            Amounts[i] = new IncrementalAmount(Amounts[i].Currency, BigNum.Zero);
        }

        if(OnChange != null)
        {
            OnChange();
        }

        // The multiplier of the points just gained, read before the reset.
        EventRecorder.AddPrestigeEvent(MultiplierForPrestigePoints(pointsGenerated));
    }

    /// <summary>
    /// Credits income for elapsed time, raising OnChange at most once at the end.
    /// </summary>
    public void Update(double seconds, double adBoostSeconds = 0)
    {
        // A negative time is treated as zero.
        if (seconds < 0f)
        {
            seconds = 0f;
        }

        bool change = false;

        // The boosted slice is the overlap of elapsed time and remaining boost. With 10 seconds
        // and 4 boost seconds, 4 seconds run boosted and 6 normal. With 15 boost seconds, all 10
        // run boosted and the normal slice, 10 − 15, is skipped.
        var stepSeconds = Math.Min(seconds, adBoostSeconds);
        if (stepSeconds > 0)
        {
            applyAdMultiplier = true;
            UpdateMultipliers();
            Step(stepSeconds, ref change);
        }
        
        stepSeconds = seconds - Math.Max(adBoostSeconds, 0);
        if (stepSeconds > 0)
        {
            applyAdMultiplier = false;
            UpdateMultipliers();
            Step(stepSeconds, ref change);
        }

        if (change && OnChange != null)
        {
            OnChange();
        }
    }

    /// <summary>
    /// Rebuilds every derived multiplier from scratch, so calling it repeatedly gives the same
    /// result. Additive auto taps are summed first and then scaled by the product of the
    /// multiplicative ones. For example, two +3 entries, one ×2 and a current multiplier of 1.5
    /// give (3 + 3) × 2 × 1.5 = 18.
    /// </summary>
    void UpdateMultipliers()
    {
        // Reset multiplier-dependent values
        this.AutoTapsPerSecond = 0f;
        double autoTapsPerSecondMultiplier = CurrentMultiplier.Value;
        this.TapsMultiplier = CurrentMultiplier;
        for (int i = 0; i < this.Buildings.Count; i++)
        {
            this.Buildings[i].Multiplier = 1;
        }

        // Recompute multiplier-dependent values
        for (int j = 0; j < this.DinoStates.Count; j++)
        {
            DinoState dinoState = this.DinoStates[j];
            for (int k = 0; k < dinoState.Multipliers.Length; k++)
            {
                ApplyMultiplier(dinoState.Multipliers[k], ref autoTapsPerSecondMultiplier);
            }
        }

        // Only unlocked techs contribute, while every dino state contributes.
        for (int l = 0; l < this.TechStates.Count; l++)
        {
            TechState techState = this.TechStates[l];
            if (techState.Unlocked)
            {
                ApplyMultiplier(techState.Multiplier, ref autoTapsPerSecondMultiplier);
            }
        }
        this.AutoTapsPerSecond *= autoTapsPerSecondMultiplier;
        this.AutoTapsPerSecond = this.AutoTapsPerSecond.Round();
        this.TapsMultiplier = this.TapsMultiplier.Round();
    }

    /// <summary>
    /// Folds one frozen multiplier into whichever accumulator its target names. A target type not
    /// listed in the switch has no effect.
    /// </summary>
    void ApplyMultiplier(IncrementalMultiplierFrozen multiplier, ref double autoTapsPerSecondMultiplier)
    {
        switch(multiplier.TargetType)
        {
            case IncrementalMultiplierTarget.Workplace:
                // Each building whose type name matches is multiplied. This stacks with earlier
                // multipliers because UpdateMultipliers resets them to 1 first.
                for (int i = 0; i < Buildings.Count; i++)
                {
                    Building building = Buildings[i];
                    if (building.BuildingTypeName == multiplier.TargetName)
                    {
                        building.Multiplier *= multiplier.Value;
                    }
                }
                break;
            case IncrementalMultiplierTarget.AutoTapsPerSecond:
                AutoTapsPerSecond += multiplier.Value;
                break;
            case IncrementalMultiplierTarget.Taps:
                this.TapsMultiplier *= multiplier.Value;
                break;
            case IncrementalMultiplierTarget.AutoTapsPerSecondMultiplier:
                autoTapsPerSecondMultiplier *= multiplier.Value.Value;
                break;
        }
    }

    /// <summary>
    /// Advances building timers and the auto-tap accumulator by the given seconds, and sets change
    /// when anything is paid out.
    /// </summary>
    void Step(double seconds, ref bool change)
    {
        for (int i = 0; i < Buildings.Count; i++)
        {
            var building = Buildings[i];
            // A building's timer grows only while its output is positive, and resets to zero
            // otherwise.
            building.SecondsSinceLastGeneration = building.GenerationPerPeriod(this).Amount > 0 ? building.SecondsSinceLastGeneration + seconds : 0;
            if (building.SecondsSinceLastGeneration > building.GenerationPeriod)
            {
                // Pays whole periods only. With a period of 2 and a timer of 5.5, 2 periods are
                // paid. The strict comparison above means a timer exactly equal to the period
                // waits.
                var periods = Math.Floor(building.SecondsSinceLastGeneration / building.GenerationPeriod);
                var amount = building.GenerationPerPeriod(this);
                IncrementAmount(new IncrementalAmount(amount.Currency, amount.Amount * periods));
                // For longer periods the remainder carries over, so 1.5 is kept in the example.
                // Periods of 0.1 seconds or less drop the remainder.
                if (building.GenerationPeriod > 0.1f)
                {
                    building.SecondsSinceLastGeneration -= (periods * building.GenerationPeriod);
                }
                else
                {
                    building.SecondsSinceLastGeneration = 0;
                }
                change = true;
            }
        }
        if (AutoTapsPerSecond > 0)
        {
            autoTapSeconds += seconds;
            // Auto taps accumulate across calls until more than one tap is due. At 0.4 taps per
            // second, 3 seconds give 1.2, so 1 tap is paid and the fraction is dropped when the
            // accumulator resets.
            var taps = AutoTapsPerSecond * autoTapSeconds;
            if (taps > 1)
            {
                IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, taps.Floor()));
                autoTapSeconds = 0;
                change = true;
            }
        }
    }

    /// <summary>
    /// Unlike the tech and generic lookups, this returns null on a miss and creates nothing.
    /// </summary>
    public DinoState FindDinoState(string name)
    {
        for (int i = 0; i < DinoStates.Count; i++)
        {
            if (DinoStates[i].Name == name)
            {
                return DinoStates[i];
            }
        }

        return null;
    }

    public int DinosTotalForWorld(string world)
    {
        int total = 0;
        for (int i = 0; i < DinoStates.Count; i++)
        {
            if (world == DinoStates[i].World)
            {
                total++;
            }
        }

        return total;
    }

    /// <summary>
    /// Counts every dino purchase, including repeats of the same dino. GetPrice uses it to index
    /// dino costs.
    /// </summary>
    public int DinosTotal { get { return DinoStates.Count; } }

    public BigNum AmountToBaseCurrency(IncrementalAmount amount)
    {
        // ExchangeRates is indexed by the currency's enum value, so it needs an entry for every
        // currency used.
        return amount.Amount * GameVars.ExchangeRates[(int)amount.Currency];
    }

    public double ExchangeRate(IncrementalCurrency currencySource, IncrementalCurrency currencyTarget)
    {
        // Source rate ÷ target rate. With rates 2 and 8 it is 0.25, and converting in the opposite
        // direction gives 4.
        return GameVars.ExchangeRates[(int)currencySource] / GameVars.ExchangeRates[(int)currencyTarget];
    }

    public BigNum CurrencyTotal
    {
        // Sums every balance in base units.
        get
        {
            BigNum total = BigNum.Zero;
            for (int i = 0; i < Amounts.Count; i++)
            {
                total += AmountToBaseCurrency(Amounts[i]);
            }
            return total;
        }
    }

    public BigNum CurrencyPerSecond
    {
        // Auto taps per second plus each building's per-period output divided by its period, all
        // in base units. A building making 10 every 2 seconds adds 5 per second before conversion.
        // PrestigePointsGenerated uses this.
        get
        {
            BigNum total = AmountToBaseCurrency(new IncrementalAmount(IncrementalCurrency.Taps, AutoTapsPerSecond));
            for (int i = 0; i < Buildings.Count; i++)
            {
                Building building = Buildings[i];
                var amount = building.GenerationPerPeriod(this);
                amount.Amount /= building.GenerationPeriod;
                total += AmountToBaseCurrency(amount);
            }
            return total;
        }
    }

    public void AddLevelUpEvent(string buildingName)
    {
        // Both methods pass straight through to EventRecorder.
        EventRecorder.AddLevelUpEvent(buildingName);
    }
    public void SaveRecording(string filename)
    {
        EventRecorder.Serialize(filename);
    }
}

/// <summary>
/// Identifies a purchasable by type and resource name. GetPrice, CanBuy and Unlock look the
/// resource up by Name. Invalid leaves Name null, and CanBuy rejects it. ToString is what Buy's
/// error log prints.
/// </summary>
[Serializable]
public struct IncrementalUpgrade
{
    public IncrementalUpgradeType Type;
    public string Name;
    public static IncrementalUpgrade Invalid { get { return new IncrementalUpgrade() { Type = IncrementalUpgradeType.Invalid }; } }
    public bool IsInvalid { get { return Type == IncrementalUpgradeType.Invalid; } }
    public override string ToString()
    {
        return "(" + Type + ", " + Name + ")";
    }
}
