using System;
using Pomelo.Serialization;

/// <summary>
/// Saved state of one tech. The multiplier is frozen when the tech is unlocked.
/// </summary>
[Serializable]
public class TechState : IKeyBasedSerializable
{
	public string Name;
	public bool Unlocked;
	public IncrementalMultiplierFrozen Multiplier;

	public Tech Tech
	{
		get
		{
			return ResourceList<Tech, Techs>.ByName(Name);
		}
	}

	public TechState Clone()
	{
		return new TechState { Name = Name, Unlocked = Unlocked, Multiplier = Multiplier.Clone() };
	}

	public void Serialize(KeyBasedSerializer serializer)
	{
		serializer.AddString("Name", Name);
		serializer.AddBool("Unlocked", Unlocked);
		// The multiplier's own keys go beside Name and Unlocked.
		Multiplier.Serialize(serializer);
	}

	public void Deserialize(KeyBasedDeserializer deserializer)
	{
		Name = deserializer.ReadString("Name");
		Unlocked = deserializer.ReadBool("Unlocked");
		Multiplier.Deserialize(deserializer);
	}
}
