/*
 * Defines multiplier effects and their frozen snapshots. An IncrementalMultiplier holds a base and
 * a power rule and computes its value from the dino count in a given state. CopyAndFreeze captures
 * that value, together with its target, into an IncrementalMultiplierFrozen, so later changes in
 * dino count no longer affect it. Frozen multipliers combine through Add only when their target
 * types match, and they build a localized description lazily. Equality compares value, target type
 * and target name.
 */
using UnityEngine;
using System;

[System.Serializable]
public class IncrementalMultiplier
{
	public IncrementalMultiplierTarget TargetType;
	public string TargetName;
	public double Base;
	public IncrementalMultiplierPower Power;

	public BigNum Value(IncrementalState state)
	{
		// Any Power not handled below returns Base unchanged.
		BigNum multiplier = Base;
		
		switch(Power)
        {
        	case IncrementalMultiplierPower.DinoCount:
        		// The exponent is DinosTotal−1, floored at 0: base 2 with 3 dinos gives 2^2 = 4,
        		// while 0 or 1 dino gives 1.
        		multiplier = (multiplier ^ (BigNum)Math.Max(0,state.DinosTotal-1)).Floor();
        		break;
        	case IncrementalMultiplierPower.DinoCountMinOne:
        		// The exponent is at least 1: base 2 with 1 dino gives 2, not 1.
        		multiplier = (multiplier ^ (BigNum)Math.Max(1,state.DinosTotal-1)).Floor();
        		break;
        }
		
		return multiplier;
	}

	public IncrementalMultiplierFrozen CopyAndFreeze(IncrementalState state)
	{
	    // The value is computed once, here, from the state's current dino count.
	    return new IncrementalMultiplierFrozen() { TargetType = this.TargetType, TargetName = this.TargetName, Value = Value(state) };
	}
}

[System.Serializable]
public struct IncrementalMultiplierFrozen : Pomelo.Serialization.IKeyBasedSerializable
{
	public IncrementalMultiplierTarget TargetType;
	public string TargetName;
	public BigNum Value;
	/// <summary>
	/// Caches the description text; it is neither serialized, copied by Clone, nor compared by
	/// equality.
	/// </summary>
	private string displayDescription;
	
	public string DisplayDescription
    {
    	get
    	{   
    		// Computed when empty. If no branch applies or the building is not found, the field
    		// stays null and the next access tries again.
    		if(string.IsNullOrEmpty(this.displayDescription))
			{
				if(this.TargetType == IncrementalMultiplierTarget.Workplace)
	    		{
	    			var building = ResourceList<BuildingType,BuildingTypes>.ByName(this.TargetName);
			        if(building != null)
	    				this.displayDescription = I2.Loc.ScriptLocalization.MultiplierWorkplace.Replace("{Value}", this.Value.ToString()).Replace("{Workplace}", building.DisplayName);
	    		}
	    		else if(this.TargetType == IncrementalMultiplierTarget.AutoTapsPerSecond)
	    		{
	    			// The value is formatted as taps generated over a one-second period.
	    			this.displayDescription = I2.Loc.ScriptLocalization.MultiplierAutoTapsPerSecond.Replace("{Value}", GuiHelper.FormatGeneration(new IncrementalAmount(IncrementalCurrency.Taps, this.Value), generationPeriod: 1));
	    		}
				else if(this.TargetType == IncrementalMultiplierTarget.Taps)
	    		{
	    			this.displayDescription = I2.Loc.ScriptLocalization.MultiplierTaps.Replace("{Value}", this.Value.ToString());
	    		}
				else if(this.TargetType == IncrementalMultiplierTarget.AutoTapsPerSecondMultiplier)
	    		{
	    			this.displayDescription = I2.Loc.ScriptLocalization.MultiplierDinoTap.Replace("{Value}", this.Value.ToString());
	    		}
			}
			return this.displayDescription;
    	}
    }
	
	public IncrementalMultiplierFrozen Clone()
	{
		return new IncrementalMultiplierFrozen() { TargetType = this.TargetType, TargetName = this.TargetName, Value = this.Value };
	}
	
	public static IncrementalMultiplierFrozen Add(IncrementalMultiplierFrozen a, IncrementalMultiplierFrozen b)
	{
	    // Mismatched target types are logged and the first operand is returned unchanged.
	    if(a.TargetType != b.TargetType)
		{
			Debug.LogError("Trying to add multipliers of different types");
			return a;
		}
		// The result keeps a's TargetName; b's name is ignored.
		IncrementalMultiplierFrozen c = new IncrementalMultiplierFrozen() { TargetType = a.TargetType, TargetName = a.TargetName, Value = a.Value };
		switch (c.TargetType)
		{
		    case IncrementalMultiplierTarget.Workplace:
				// Workplace values multiply (2 and 3 give 6), whereas AutoTapsPerSecond adds (2
				// and 3 give 5).
				c.Value = c.Value * b.Value;
				break;
		    case IncrementalMultiplierTarget.AutoTapsPerSecond:
				c.Value = c.Value + b.Value;
				break;
		    case IncrementalMultiplierTarget.Taps:
				c.Value = c.Value * b.Value;
				break;
		    case IncrementalMultiplierTarget.AutoTapsPerSecondMultiplier:
				c.Value = c.Value * b.Value;
				break;
		}
		return c;
	}

	public void Serialize(Pomelo.Serialization.KeyBasedSerializer serializer)
	{
		serializer.AddByte("TargetType", (byte)this.TargetType);
		serializer.AddString("TargetName", this.TargetName);
		serializer.AddDouble("Value", this.Value.Value);
	}

	public void Deserialize(Pomelo.Serialization.KeyBasedDeserializer deserializer)
	{
		this.TargetType = (IncrementalMultiplierTarget)deserializer.ReadByte("TargetType");
		this.TargetName = deserializer.ReadString("TargetName");
		this.Value = new BigNum(deserializer.ReadDouble("Value"));
	}

	public static bool operator ==(IncrementalMultiplierFrozen n1, IncrementalMultiplierFrozen n2)
	{
		return n1.Value == n2.Value && n1.TargetType == n2.TargetType && n1.TargetName == n2.TargetName;
	}

	public static bool operator !=(IncrementalMultiplierFrozen n1, IncrementalMultiplierFrozen n2)
	{
		return !(n1 == n2);
	}

	public override bool Equals(object other)
	{
		if (!(other is IncrementalMultiplierFrozen))
			return false;
		else
			return this == ((IncrementalMultiplierFrozen)other);
	}

	public override int GetHashCode()
	{
		// Hashes only TargetType, which stays consistent with == because equal values always share
		// a target type.
		return TargetType.GetHashCode();
	}
}
