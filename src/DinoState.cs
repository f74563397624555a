/*
 * Saved record of one dino, holding its name, world and multipliers frozen at some earlier point,
 * with lookup of the Dino definition by name, a deep copy and key-based serialization.
 */
using UnityEngine;
using System;
using I2.Loc;
using Pomelo.Serialization;

[System.Serializable]
public class DinoState : IKeyBasedSerializable
{
    public string Name;
    public string World;
    public IncrementalMultiplierFrozen[] Multipliers;
    
    public Dino Dino
    {
        get
        {
            // Not cached: the lookup runs on every access.
            return ResourceList<Dino, Dinos>.ByName(this.Name);
        }
    }
    
    public DinoState Clone()
    {
		DinoState state = new DinoState();
		state.Name = this.Name;
		state.World = this.World;
		// Requires Multipliers to be non-null; each element is copied through its own Clone.
		state.Multipliers = new IncrementalMultiplierFrozen[this.Multipliers.Length];
		for (int i = 0; i < this.Multipliers.Length; i++)
		{
			state.Multipliers[i] = Multipliers[i].Clone();
		}
		return state;
    }

	public void Serialize(KeyBasedSerializer serializer)
	{
		serializer.AddString("Name", this.Name);
		serializer.AddString("World", this.World);
		serializer.AddArray("Multipliers", this.Multipliers);
	}

	public void Deserialize(KeyBasedDeserializer deserializer)
	{
		this.Name = deserializer.ReadString("Name");
		this.World = deserializer.ReadString("World");
		this.Multipliers = deserializer.ReadArray<IncrementalMultiplierFrozen>("Multipliers");
	}
}
