/*
 * Holds one building's saved progress: its type name, improvement level, spent level-up
 * iterations, own multiplier and the time accumulated toward its next generation. The type
 * definition is looked up by name on first use and cached. Output per period combines the type's
 * output at the current improvement level with this multiplier and the state's current multiplier.
 * The period scales by a GameVars factor once per spent level iteration. Iterations are earned
 * every LevelUpIteration improvement levels and spent by LevelUp.
 */
using UnityEngine;
using System;
using I2.Loc;
using Pomelo.Serialization;

[System.Serializable]
public class Building: IKeyBasedSerializable
{
    public string BuildingTypeName;
    public double SecondsSinceLastGeneration;
    /// <summary>
    /// Not persisted and not copied by Clone; it is filled from BuildingTypeName on first access
    /// and is not refreshed if the name changes afterwards.
    /// </summary>
    [NonSerialized]
    private BuildingType buildingType;
    public int LevelIterations;
    public int ImprovementLevel = 1;
    public BigNum Multiplier = 1;

    public BuildingType BuildingType
    {
        get
        {
            if (this.buildingType == null)
            {
                this.buildingType = ResourceList<BuildingType, BuildingTypes>.ByName(this.BuildingTypeName);
            }
            return this.buildingType;
        }
    }
    
    public bool CanImprove
    {
        get
        {
            return true;
        }
    }
    
    public IncrementalCurrency GenerationCurrency(IncrementalState incremental)
    {
        // In single-currency mode every building reports Dollars, matching the conversion done in
        // GenerationPerPeriod.
        if(incremental.UseSingleCurrency)
            return IncrementalCurrency.Dollars;
        else
            return this.BuildingType.GenerationCurrency;
    }
    
    public IncrementalAmount GenerationPerPeriod(IncrementalState incremental)
    {
        // Example: type output 10 at this level, Multiplier 2 and CurrentMultiplier 1.5 give 30.
        // Rounding happens before any currency conversion.
        IncrementalAmount amount = this.BuildingType.GenerationPerPeriodAtLevel(this.ImprovementLevel) * this.Multiplier * incremental.CurrentMultiplier;
		amount.Amount = amount.Amount.Round();
        if(incremental.UseSingleCurrency)
            amount = incremental.AmountToCurrency(amount, IncrementalCurrency.Dollars);
        return amount;
    }
    
    public double GenerationPeriod
    {
        get
        {
            // Each spent iteration applies the factor once more: with factor f and two iterations
            // the period is base·f·f.
            return this.BuildingType.GenerationPeriod * Math.Pow(GameVars.LevelUpIterationTimeMultiplier, this.LevelIterations);
        }
    }
    
    public void Tap()
    {
        // Each tap moves the accumulated time forward by 0.2 seconds.
        this.SecondsSinceLastGeneration = this.SecondsSinceLastGeneration + 0.2f;
    }
    
    private int LevelIterationsAvailable
    {
        get
        {
            // Integer division: with LevelUpIteration = 10, level 37 earns 3 iterations.
            return this.ImprovementLevel / GameVars.LevelUpIteration;
        }
    }
    
    public bool CanLevelUp
    {
        get
        {
            // True only while fewer iterations have been spent than earned.
            return LevelIterationsAvailable.CompareTo(this.LevelIterations) > 0;
        }
    }
    
    public float LevelIterationProgress
    {
        get
        {
            // Share of the way to the next boundary: level 37 with iteration 10 gives 0.7.
            return Mathf.Min((float)(this.ImprovementLevel % GameVars.LevelUpIteration) / GameVars.LevelUpIteration, 1f);
        }
    }
    
    public int NextLevelUp
    {
        get
        {
            // Next multiple strictly above the level: 37 gives 40, and 40 gives 50.
            return GameVars.LevelUpIteration * (this.ImprovementLevel / GameVars.LevelUpIteration + 1);
        }
    }
    
    public void LevelUp()
    {
        if (this.CanLevelUp)
        {
	        // Guarded by CanLevelUp, so this method never pushes LevelIterations past the earned
	        // count.
	        this.LevelIterations++;
            Game.Instance.Incremental.AddLevelUpEvent(this.BuildingTypeName);
        }
    }
    
    public Building Clone()
    {
        return new Building {BuildingTypeName = this.BuildingTypeName, ImprovementLevel = this.ImprovementLevel, SecondsSinceLastGeneration = this.SecondsSinceLastGeneration, Multiplier = this.Multiplier, LevelIterations = this.LevelIterations};
    }

	public void Serialize(KeyBasedSerializer serializer)
	{
		serializer.AddString("BuildingTypeName", this.BuildingTypeName);
		serializer.AddInt("ImprovementLevel", this.ImprovementLevel);
		serializer.AddDouble("SecondsSinceLastGeneration", this.SecondsSinceLastGeneration);
		// The BigNum is stored as its double Value and converted back from a double in
		// Deserialize.
		serializer.AddDouble("Multiplier", this.Multiplier.Value);
		serializer.AddInt("LevelIterations", this.LevelIterations);
	}

	public void Deserialize(KeyBasedDeserializer deserializer)
	{
		this.BuildingTypeName = deserializer.ReadString("BuildingTypeName");
		this.ImprovementLevel = deserializer.ReadInt("ImprovementLevel");
		this.SecondsSinceLastGeneration = deserializer.ReadDouble("SecondsSinceLastGeneration");
		this.Multiplier = deserializer.ReadDouble("Multiplier");
		// The fallback for saves without this key is computed from ImprovementLevel, so
		// ImprovementLevel must be read first.
		this.LevelIterations = deserializer.ReadInt("LevelIterations", this.LevelIterationsAvailable);
	}
}
