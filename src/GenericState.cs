/*
 * Saved name and unlocked flag for a generic resource. The resource definition is resolved by name
 * on first access and cached; Clone and serialization carry only the name and the flag.
 */
using UnityEngine;
using System;
using Pomelo.Serialization;

[System.Serializable]
public class GenericState : IKeyBasedSerializable {
	public string Name;
	public bool Unlocked;
	/// <summary>
	/// Not persisted and not copied by Clone, so each copy performs its own lookup.
	/// </summary>
	[NonSerialized]
	GenericResource m_Resource;

	public GenericResource Resource {
		get {
			if (m_Resource == null) {
				m_Resource = ResourceList<GenericResource, GenericResources>.ByName (this.Name);
			}
			return m_Resource;
		}
	}

	public GenericState Clone () {
		return new GenericState {Name = Name, Unlocked = Unlocked};
	}

	public void Serialize (KeyBasedSerializer serializer) {
		serializer.AddString("Name", Name);
		serializer.AddBool("Unlocked", Unlocked);
	}

	public void Deserialize (KeyBasedDeserializer deserializer) {
		Name = deserializer.ReadString("Name");
		Unlocked = deserializer.ReadBool("Unlocked");
	}
}
