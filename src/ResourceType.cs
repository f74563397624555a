/*
 * Base for named game resources. Its localization keys are the runtime subclass name followed by
 * Name: a Tech named Fire uses TechFire, TechFireDescription and TechFireNotification.
 */
using UnityEngine;
using I2.Loc;

[System.Serializable]
public class ResourceType {
	public ResourceType() {
	}

	public string Name;

	public string DisplayName
	{
		get
		{
			string text = ScriptLocalization.Get(DisplayNameKey, true);
			// Falls back to the raw Name when no translation exists.
			return string.IsNullOrEmpty( text ) ? Name : text;
		}
	}

	public string Description
	{
		get
		{
			return ScriptLocalization.Get(DescriptionKey, true);
		}
	}

	public string Notification
	{
		get
		{
			return ScriptLocalization.Get(GetType().Name + Name + "Notification", true);
		}
	}

	public string DisplayNameKey
	{
		get
		{
			return GetType().Name + Name;
		}
	}

	public string DescriptionKey
	{
		get
		{
			return DisplayNameKey + "Description";
		}
	}
}
