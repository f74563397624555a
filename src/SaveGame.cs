/*
 * Holds the player's lasting progress and settings, and maps each field to a named key for the
 * keyed serializer. Deserialize passes each field's current value as its default, so reading into
 * a freshly constructed SaveGame keeps the initializer's value for any key the file lacks.
 * DateTimes travel as tick counts, and achievement flags are packed one bit each into two ints.
 * Incremental and mission state are nested objects written as one-element arrays.
 */
using System;
using Achievements;
using Pomelo.Serialization;

/// <summary>
/// Everything the player keeps between runs. Times are saved as ticks; a key missing from an older
/// save keeps the default given here.
/// </summary>
[Serializable]
public class SaveGame : IKeyBasedSerializable
{
	/// <summary>
	/// May be null; Serialize then skips the key, and Deserialize sets the field back to null
	/// whenever the key is absent.
	/// </summary>
	public IncrementalState IncrementalState;
	/// <summary>
	/// Deserialize replaces this only when the key is present, so it keeps a non-null default.
	/// </summary>
	public MissionsManager.SaveData MissionData = new MissionsManager.SaveData();
	public string CurrentWorld;
	public double PlayTime;
	/// <summary>
	/// Read back through new DateTime(ticks), which gives DateTimeKind.Unspecified whatever Kind
	/// was saved.
	/// </summary>
	public DateTime LastIncrementalUpdate;

	public DateTime AdBoostEndTime;
	public DateTime AdBoostLastVideoTime;
	public int AdBoostDayCount;
	public int AdBoostMultiplier = 2;
	public int Multiplier = 1;
	public int HardCurrency;
	public int LastDinoIndex;

	/// <summary>
	/// DateTime.MaxValue means the rate-us prompt was never scheduled.
	/// </summary>
	public DateTime NextRateUsTime = DateTime.MaxValue;
	public bool RateUsDisabled;
	public DateTime LastAdTimwarp;
	public DateTime NextGiftTime = DateTime.MaxValue;

	public bool Music = true;
	public bool SFX = true;

	public bool StartTutorialComplete;
	public int StartTutorialStep;
	public bool NewTechTutorialComplete;
	public bool CameraTutorialComplete;
	public bool HoldTutorialComplete;
	public bool TapBuildingTutorialComplete;
	public bool MissionsTutorialComplete;
	public bool VisitShopForGiftTutorialComplete;

	/// <summary>
	/// Counts from 1.
	/// </summary>
	public int MilestoneLevel = 1;
	public double CurrentMilestoneCount;

	/// <summary>
	/// One bit per AchievementType.
	/// </summary>
	int achieved;
	/// <summary>
	/// Separate bit set from achieved, changed by SetAchievementShown and saved under
	/// AchievementsShown.
	/// </summary>
	int achievementsShown;

	/// <summary>
	/// Seconds left of the ad boost, 0 once it has ended.
	/// </summary>
	public double AdBoostSeconds
	{
		get
		{
			// Uses the local clock; e.g. an end time 90 seconds ahead gives 90, and one 10 seconds
			// past gives 0 instead of -10.
			return Math.Max(0, (AdBoostEndTime - DateTime.Now).TotalSeconds);
		}
	}

	public void AddPlayTime(float seconds)
	{
		PlayTime += seconds;
	}

	public bool HasAchieved(AchievementType achievement)
	{
		// The bit index is the enum's int value; e.g. value 3 tests mask 8. An int shift uses only
		// the low five bits of its count, so values of 32 and up wrap onto bits 0 to 31.
		return (achieved & (1 << (int)achievement)) != 0;
	}

	public void SetAchievement(AchievementType achievement, bool value)
	{
		achieved = SetBit(achieved, achievement, value);
	}

	public bool AchievementShown(AchievementType achievement)
	{
		return (achievementsShown & (1 << (int)achievement)) != 0;
	}

	public void SetAchievementShown(AchievementType achievement, bool value)
	{
		achievementsShown = SetBit(achievementsShown, achievement, value);
	}

	static int SetBit(int bits, AchievementType achievement, bool value)
	{
		// Sets with OR, or clears with AND of the inverted mask; e.g. bits 1010, achievement 1 and
		// false give 1000.
		return value ? bits | (1 << (int)achievement) : bits & ~(1 << (int)achievement);
	}

	public void Serialize(KeyBasedSerializer serializer)
	{
		// Single objects are saved as arrays of one; a new game has no incremental state yet.
		if (IncrementalState != null)
			serializer.AddArray("IncrementalState", new[] { IncrementalState });
		// Each element's Serialize is called, so MissionData must not be null here.
		serializer.AddArray("MissionData", new[] { MissionData });
		serializer.AddString("CurrentWorld", CurrentWorld);
		serializer.AddDouble("PlayTime", PlayTime);
		// Only the tick count goes out, so the DateTime's Kind is not saved.
		serializer.AddLong("LastIncrementalUpdate", LastIncrementalUpdate.Ticks);
		serializer.AddLong("AdBoostEndTime", AdBoostEndTime.Ticks);
		serializer.AddLong("AdBoostLastVideoTime", AdBoostLastVideoTime.Ticks);
		serializer.AddInt("AdBoostDayCount", AdBoostDayCount);
		serializer.AddInt("AdBoostMultiplier", AdBoostMultiplier);
		serializer.AddInt("Multiplier", Multiplier);
		serializer.AddInt("HardCurrency", HardCurrency);
		serializer.AddInt("LastDinoIndex", LastDinoIndex);
		serializer.AddLong("NextRateUsTime", NextRateUsTime.Ticks);
		serializer.AddBool("RateUsDisabled", RateUsDisabled);
		serializer.AddLong("LastAdTimwarp", LastAdTimwarp.Ticks);
		serializer.AddLong("NextGiftTime", NextGiftTime.Ticks);
		serializer.AddBool("Music", Music);
		serializer.AddBool("SFX", SFX);
		serializer.AddBool("StartTutorialComplete", StartTutorialComplete);
		serializer.AddInt("StartTutorialStep", StartTutorialStep);
		serializer.AddBool("NewTechTutorialComplete", NewTechTutorialComplete);
		serializer.AddBool("CameraTutorialComplete", CameraTutorialComplete);
		serializer.AddBool("HoldTutorialComplete", HoldTutorialComplete);
		serializer.AddBool("TapBuildingTutorialComplete", TapBuildingTutorialComplete);
		serializer.AddBool("MissionsTutorialComplete", MissionsTutorialComplete);
		serializer.AddBool("VisitShopForGiftTutorialComplete", VisitShopForGiftTutorialComplete);
		serializer.AddInt("MilestoneLevel", MilestoneLevel);
		serializer.AddDouble("CurrentMilestoneCount", CurrentMilestoneCount);
		serializer.AddInt("Achieved", achieved);
		serializer.AddInt("AchievementsShown", achievementsShown);
	}

	public void Deserialize(KeyBasedDeserializer deserializer)
	{
		var states = deserializer.ReadArray<IncrementalState>("IncrementalState");
		// Only the first element is used, and an absent key resets the field to null instead of
		// keeping its current value.
		IncrementalState = states == null ? null : states[0];
		var missions = deserializer.ReadArray<MissionsManager.SaveData>("MissionData");
		if (missions != null)
			MissionData = missions[0];
		// A key written as Null gives null here, unlike a missing key, which keeps the current
		// value.
		CurrentWorld = deserializer.ReadString("CurrentWorld", CurrentWorld);
		PlayTime = deserializer.ReadDouble("PlayTime", PlayTime);
		// A missing key passes the current Ticks through, so the DateTime is rebuilt unchanged;
		// e.g. a new instance's default DateTime stays at tick 0. Ticks outside the DateTime range
		// make the constructor throw, which fails the whole load.
		LastIncrementalUpdate = new DateTime(deserializer.ReadLong("LastIncrementalUpdate", LastIncrementalUpdate.Ticks));
		AdBoostEndTime = new DateTime(deserializer.ReadLong("AdBoostEndTime", AdBoostEndTime.Ticks));
		AdBoostLastVideoTime = new DateTime(deserializer.ReadLong("AdBoostLastVideoTime", AdBoostLastVideoTime.Ticks));
		AdBoostDayCount = deserializer.ReadInt("AdBoostDayCount", AdBoostDayCount);
		AdBoostMultiplier = deserializer.ReadInt("AdBoostMultiplier", AdBoostMultiplier);
		Multiplier = deserializer.ReadInt("Multiplier", Multiplier);
		HardCurrency = deserializer.ReadInt("HardCurrency", HardCurrency);
		LastDinoIndex = deserializer.ReadInt("LastDinoIndex", LastDinoIndex);
		// The ticks of DateTime.MaxValue round-trip exactly, so a prompt that was never scheduled
		// stays at MaxValue.
		NextRateUsTime = new DateTime(deserializer.ReadLong("NextRateUsTime", NextRateUsTime.Ticks));
		RateUsDisabled = deserializer.ReadBool("RateUsDisabled", RateUsDisabled);
		LastAdTimwarp = new DateTime(deserializer.ReadLong("LastAdTimwarp", LastAdTimwarp.Ticks));
		NextGiftTime = new DateTime(deserializer.ReadLong("NextGiftTime", NextGiftTime.Ticks));
		Music = deserializer.ReadBool("Music", Music);
		SFX = deserializer.ReadBool("SFX", SFX);
		StartTutorialComplete = deserializer.ReadBool("StartTutorialComplete", StartTutorialComplete);
		StartTutorialStep = deserializer.ReadInt("StartTutorialStep", StartTutorialStep);
		NewTechTutorialComplete = deserializer.ReadBool("NewTechTutorialComplete", NewTechTutorialComplete);
		CameraTutorialComplete = deserializer.ReadBool("CameraTutorialComplete", CameraTutorialComplete);
		HoldTutorialComplete = deserializer.ReadBool("HoldTutorialComplete", HoldTutorialComplete);
		TapBuildingTutorialComplete = deserializer.ReadBool("TapBuildingTutorialComplete", TapBuildingTutorialComplete);
		MissionsTutorialComplete = deserializer.ReadBool("MissionsTutorialComplete", MissionsTutorialComplete);
		VisitShopForGiftTutorialComplete = deserializer.ReadBool("VisitShopForGiftTutorialComplete", VisitShopForGiftTutorialComplete);
		MilestoneLevel = deserializer.ReadInt("MilestoneLevel", MilestoneLevel);
		CurrentMilestoneCount = deserializer.ReadDouble("CurrentMilestoneCount", CurrentMilestoneCount);
		// Both masks come back whole, so every saved bit is restored, including bits that no
		// AchievementType value names.
		achieved = deserializer.ReadInt("Achieved", achieved);
		achievementsShown = deserializer.ReadInt("AchievementsShown", achievementsShown);
	}
}
