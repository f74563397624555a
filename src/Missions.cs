/*
 * Defines a chain of missions and tracks progress toward the current one. A Mission holds one or
 * more MissionData conditions, each checked against counters kept in
 * SaveManager.Current.MissionData or against live game state. Game code reports actions through
 * MissionsManager's MissionEvent and Register methods, which set a flag that Update turns into one
 * CheckMission call; a complete mission sets PendingReward and raises onMissionOver. ClaimReward
 * then grants the reward, advances currentMission, zeroes the counters and raises onNewMission or,
 * after the last entry, onMissionsEnd. SaveData stores each dictionary as an array of keys plus
 * one named value per key.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using Pomelo.Serialization;
using UnityEngine;

[Serializable]
public class MissionData
{
    /// <summary>
    /// Saves store these as ints through MissionKey, and text keys use their names, so reordering
    /// or renaming members changes what existing saves and localization keys mean.
    /// </summary>
    public enum MissionType : int
    {
        DinoSpawn,
        SharePhoto,
        BuildingTap,
        BuildingLevel,
        UseBoost,
        UseOfflineOffer,
        BuildingLevelHold,
        TapUFO,
    }

    /// <summary>
    /// Placeholder keys that SetTextSource fills with the amount and the building's display name.
    /// </summary>
    public const string AMOUNT_KEY = "a";
    public const string BUILDING_KEY = "b";

    public MissionType type;
    /// <summary>
    /// Looked up with ResourceList ByName; string.Empty means any building and matches the
    /// aggregate entry the Register methods also update.
    /// </summary>
    public string buildingType;
    public int amount = 1;
    /// <summary>
    /// When false, DinoSpawn and BuildingLevel read totals from live game state instead of the
    /// mission counters; the flag also chooses the "_relative" text key.
    /// </summary>
    public bool relative = true;

    /// <summary>
    /// Each type has its own branch and an unlisted type returns false. Example: BuildingTap with
    /// amount 5 and an empty buildingType is met after five taps on any buildings since the
    /// counters were last cleared.
    /// </summary>
    public bool Complete()
    {
        if (type == MissionType.DinoSpawn)
        {
            if (relative)
            {
                return MissionsManager.Inst.SpawnedDinos >= amount;
            }
            else
            {
                return Game.Instance.Incremental.DinosTotal >= amount;
            }
        }
        else if (type == MissionType.SharePhoto)
        {
            // Sharing and UFO missions need only one occurrence, so amount is ignored.
            return MissionsManager.Inst.HasEvent(MissionType.SharePhoto);
        }
        else if (type == MissionType.BuildingTap)
        {
            return MissionsManager.Inst.GetBuildingTaps(buildingType) >= amount;
        }
        else if (type == MissionType.BuildingLevel)
        {
            if (relative)
            {
                return MissionsManager.Inst.GetBuildingLevels(buildingType) >= amount;
            }
            else
            {
                // An absolute level with no building named compares against the highest
                // ImprovementLevel among all current buildings.
                if (buildingType == string.Empty)
                {
                    return MaxBuildingLevel() >= amount;
                }
                else
                {
                    return Game.Instance.Incremental.GetBuildingOfType(ResourceList<BuildingType, BuildingTypes>.ByName(buildingType)).ImprovementLevel >= amount;
                }

            }
        }
        else if (type == MissionType.UseBoost)
        {
            return MissionsManager.Inst.AdMultipliers >= amount;
        }
        else if (type == MissionType.BuildingLevelHold)
        {
            // The named building's hold count is reset by ClearBuildingHold; for string.Empty it
            // is the highest count any single building has reached.
            return MissionsManager.Inst.GetBuildingHold(buildingType) >= amount;
        }
        else if (type == MissionType.TapUFO)
        {
            return MissionsManager.Inst.HasEvent(MissionType.TapUFO);
        }
        else if (type == MissionType.UseOfflineOffer)
        {
            return MissionsManager.Inst.GetAmount(MissionType.UseOfflineOffer) >= amount;
        }
        return false;
    }

    private int MaxBuildingLevel()
    {
        int max = 0;
        foreach (var building in Game.Instance.Incremental.Buildings)
        {
            if (building.ImprovementLevel > max)
            {
                max = building.ImprovementLevel;
            }
        }
        return max;
    }

    /// <summary>
    /// The key joins the type name with "_relative" when relative, for example
    /// "MissionTypeBuildingTap_relative".
    /// </summary>
    public void SetTextSource(TextSource aSource)
    {
        aSource.SetLocalizedKey("MissionType" + type.ToString() + (relative ? "_relative" : string.Empty));
        aSource.SetInteger(AMOUNT_KEY, amount);
        aSource.SetString(BUILDING_KEY, buildingType == string.Empty ? ScriptLocalization.Get("AnyBuilding") : ResourceList<BuildingType, BuildingTypes>.ByName(buildingType).DisplayName);
    }
}

[Serializable]
public class Mission
{
    public enum RewardType : int
    {
        SoftCurrency,
        HardCurrency,
        Time,
    }

    /// <summary>
    /// Every entry must be met for the mission to be complete, and only the first supplies the
    /// mission's text.
    /// </summary>
    public MissionData[] missions;
    public RewardType rewardType = RewardType.Time;
    /// <summary>
    /// The default reward is 30 minutes of time, stored as 1800 seconds.
    /// </summary>
    public int rewardAmount = (int)(TimeSpan.FromMinutes(30).TotalSeconds);

    /// <summary>
    /// Stops at the first unmet condition; an empty array counts as complete.
    /// </summary>
    public bool Complete()
    {
        bool complete = true;
        for (int i = 0; i < missions.Length; ++i)
        {
            if (!missions[i].Complete())
            {
                complete = false;
                break;
            }
        }
        return complete;
    }

    public void SetTextSource(TextSource aSource)
    {
        missions[0].SetTextSource(aSource);
    }

    public void SetRewardTextSource(TextSource aSource)
    {
        // Time rewards show a formatted duration in "a", the other types the raw amount.
        aSource.SetLocalizedKey("RewardType" + rewardType.ToString());
        if (rewardType == Mission.RewardType.Time)
        {
            aSource.SetString("a", GuiHelper.TimeToString(TimeSpan.FromSeconds(rewardAmount)));
        }
        else
        {
            aSource.SetInteger("a", rewardAmount);
        }
    }

    public void ClaimReward()
    {
        // The soft currency is taps, the base currency.
        if (rewardType == Mission.RewardType.SoftCurrency)
        {
            Game.Instance.Incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, rewardAmount));
            Game.Instance.SaveIncremental();
        }
        else if (rewardType == Mission.RewardType.HardCurrency)
        {
            SaveManager.Current.HardCurrency += rewardAmount;
            SaveManager.Save();
            Gui.Views.HardCurrencyGifted.Push(rewardAmount);
        }
        else if (rewardType == Mission.RewardType.Time)
        {
            // Seconds left on the ad boost, or 0 once it has ended, are handed to
            // UpdateOfflineTime with the granted time.
            double adBoost = 0;
            if (SaveManager.Current.AdBoostEndTime > DateTime.Now)
            {
                adBoost = (SaveManager.Current.AdBoostEndTime - DateTime.Now).TotalSeconds;
            }
            var offlineTime = TimeSpan.FromSeconds(rewardAmount);
            OfflineProgress progress = Game.Instance.UpdateOfflineTime(offlineTime, adBoost);
            // The boost end is pulled back by the granted time as if it had elapsed; a boost
            // ending in 40 minutes with a 30-minute reward then ends in 10. The guard keeps the
            // subtraction above DateTime.MinValue, below which it would throw.
            if (SaveManager.Current.AdBoostEndTime > DateTime.MinValue + offlineTime)
            {
                SaveManager.Current.AdBoostEndTime -= offlineTime;
            }

            // Both save stores are written before the time-warp view is shown.
            SaveManager.Save();
            Game.Instance.SaveIncremental();
            Gui.Views.Timewarp.Push(progress);
        }
    }
}

[CreateAssetMenu(fileName = "MissionList", menuName = "Data/Mission list")]
public class MissionList : ScriptableObject
{
    /// <summary>
    /// The ordered mission chain; SaveData.currentMission indexes into this array.
    /// </summary>
    public Mission[] list;
}

public class MissionsManager : MonoBehaviour
{
    public MissionList missions;

    /// <summary>
    /// onMissionOver fires when the current mission is found complete, onClaimedReward after its
    /// reward is granted, onNewMission when the next one starts and onMissionsEnd after the last
    /// one is claimed.
    /// </summary>
    public event Action<Mission> onNewMission;
    public event Action<Mission> onMissionOver;
    public event Action<Mission> onClaimedReward;
    public event Action onMissionsEnd;

    /// <summary>
    /// Mission progress as stored under SaveManager.Current.MissionData.
    /// </summary>
    public class SaveData : IKeyBasedSerializable
    {
        /// <summary>
        /// Whether each type was reported since the counters were last cleared; missionAmounts
        /// counts how many times.
        /// </summary>
        public Dictionary<MissionData.MissionType, bool> missionEvents;
        public Dictionary<MissionData.MissionType, int> missionAmounts;
        public int currentMission;
        public bool pendingReward;
        public bool rewardClaimed;

        /// <summary>
        /// Per-building counters, with a string.Empty entry holding the figures across all
        /// buildings.
        /// </summary>
        public List<BuildingData> buildingData = new List<BuildingData>();

        public SaveData()
        {
            missionEvents = new Dictionary<MissionData.MissionType, bool>();
            missionAmounts = new Dictionary<MissionData.MissionType, int>();
            buildingData = new List<BuildingData>();
            currentMission = 0;
        }

        /// <summary>
        /// Each dictionary value is written under a name built from its type, such as
        /// "MissionEventSharePhoto", and the list of types goes into a key array that Deserialize
        /// reads first to know which names to look up.
        /// </summary>
        public void Serialize(KeyBasedSerializer serializer)
        {
            var missionEventKeys = new MissionKey[missionEvents.Keys.Count];
            var missionAmountKeys = new MissionKey[missionAmounts.Keys.Count];

            // Keys are copied to lists so they can be indexed in step with the arrays.
            var missionEventTypes = new List<MissionData.MissionType>(missionEvents.Keys);
            var missionAmountTypes = new List<MissionData.MissionType>(missionAmounts.Keys);

            for (int i = 0; i < missionEventKeys.Length; ++i)
            {
                var key = new MissionKey { key = missionEventTypes[i] };
                missionEventKeys[i] = key;
                serializer.AddBool("MissionEvent" + key.key.ToString(), missionEvents[key.key]);
            }

            for (int i = 0; i < missionAmountKeys.Length; ++i)
            {
                var key = new MissionKey { key = missionAmountTypes[i] };
                missionAmountKeys[i] = key;
                serializer.AddInt("MissionAmount" + key.key.ToString(), missionAmounts[key.key]);
            }

            serializer.AddArray("MissionEventsKeys", missionEventKeys);
            serializer.AddArray("MissionAmountsKeys", missionAmountKeys);
            serializer.AddList("BuildingData", buildingData);

            serializer.AddInt("CurrentMission", currentMission);
            serializer.AddBool("PendingReward", pendingReward);
            serializer.AddBool("RewardClaimed", rewardClaimed);
        }

        public void Deserialize(KeyBasedDeserializer deserializer)
       {
            missionEvents = new Dictionary<MissionData.MissionType, bool>();
            missionAmounts = new Dictionary<MissionData.MissionType, int>();
            var missionEventKeys = deserializer.ReadArray<MissionKey>("MissionEventsKeys");
            var missionAmountKeys = deserializer.ReadArray<MissionKey>("MissionAmountsKeys");

            for (int i = 0; i < missionEventKeys.Length; ++i)
            {
                var missionEventKey = missionEventKeys[i];
                // A missing value falls back to false, and a missing count below to 0.
                missionEvents.Add(missionEventKey.key, deserializer.ReadBool("MissionEvent" + missionEventKey.key.ToString(), false));
            }

            for (int i = 0; i < missionAmountKeys.Length; ++i)
            {
                var missionAmountKey = missionAmountKeys[i];
                missionAmounts.Add(missionAmountKey.key, deserializer.ReadInt("MissionAmount" + missionAmountKey.key.ToString(), 0));
            }

            // A save without building data gets an empty list rather than null.
            buildingData = deserializer.ReadList<BuildingData>("BuildingData");
            if (buildingData == null)
            {
                buildingData = new List<BuildingData>();
            }

            // Missing keys start at the first mission with no reward pending or claimed.
            currentMission = deserializer.ReadInt("CurrentMission", 0);
            pendingReward = deserializer.ReadBool("PendingReward", false);
            rewardClaimed = deserializer.ReadBool("RewardClaimed", false);
        }

        /// <summary>
        /// Wraps a mission type so it can sit in a serialized array; it is stored as its int value
        /// and read back as DinoSpawn when the key is missing.
        /// </summary>
        private class MissionKey : IKeyBasedSerializable
        {
            public MissionData.MissionType key;
            public void Serialize(KeyBasedSerializer serializer)
            {
                serializer.AddInt("key", (int)key);
            }

            public void Deserialize(KeyBasedDeserializer deserializer)
            {
                key = (MissionData.MissionType)deserializer.ReadInt("key", (int)MissionData.MissionType.DinoSpawn);
            }
        }
    }

    /// <summary>
    /// Counters for one building name: taps and level-ups since the last clear, and hold, which
    /// ClearBuildingHold also resets.
    /// </summary>
    public class BuildingData : IKeyBasedSerializable
    {
        public string type;
        public int taps;
        public int hold;
        public int levels;

        public void Serialize(KeyBasedSerializer serializer)
        {
            serializer.AddString("type", type);
            serializer.AddInt("taps", taps);
            serializer.AddInt("hold", hold);
            serializer.AddInt("levels", levels);
        }

        public void Deserialize(KeyBasedDeserializer deserializer)
        {
            // Each read falls back to the field's current value when its key is absent.
            type = deserializer.ReadString("type", type);
            taps = deserializer.ReadInt("taps", taps);
            hold = deserializer.ReadInt("hold", hold);
            levels = deserializer.ReadInt("levels", levels);
        }

        /// <summary>
        /// The type is kept so GetBuildingData still finds and reuses the entry.
        /// </summary>
        public void Clear()
        {
            taps = 0;
            hold = 0;
            levels = 0;
        }
    }

    /// <summary>
    /// Counts the DinoSpawn reports since the counters were last cleared.
    /// </summary>
    public int SpawnedDinos
    {
        get
        {
            return GetAmount(MissionData.MissionType.DinoSpawn);
        }
    }

    public int AdMultipliers
    {
        get
        {
            return GetAmount(MissionData.MissionType.UseBoost);
        }
    }

    public Mission CurrentMission
    {
        get
        {
            // Callers need HasMissions to be true, since after the last claim currentMission
            // equals the list length.
            return missions.list[SaveManager.Current.MissionData.currentMission];
        }
    }

    public bool RewardClaimed
    {
        get
        {
            return SaveManager.Current.MissionData.rewardClaimed;
        }

        private set
        {
            SaveManager.Current.MissionData.rewardClaimed = value;
        }
    }

    /// <summary>
    /// Set by CheckMission when the current mission is complete and cleared by ClaimReward.
    /// </summary>
    public bool PendingReward
    {
        get
        {
            return SaveManager.Current.MissionData.pendingReward;
        }

        private set
        {
            SaveManager.Current.MissionData.pendingReward = value;
        }
    }

    /// <summary>
    /// Set by MissionEvent and consumed by Update, so several reports in one frame lead to a single
    /// completeness check.
    /// </summary>
    private bool m_Check;

    private static MissionsManager m_Inst;
    /// <summary>
    /// Falls back to searching the scene when read before any Awake has stored an instance.
    /// </summary>
    public static MissionsManager Inst
    {
        get
        {
            if (m_Inst == null)
            {
                m_Inst = FindObjectOfType<MissionsManager>();
            }
            return m_Inst;
        }
    }

    private void Awake()
    {
        // A second manager destroys its own GameObject and leaves the first in place.
        if (m_Inst != null && m_Inst != this)
        {
            Destroy(gameObject);
            return;
        }

        m_Inst = this;
    }

    /// <summary>
    /// The flag, event and save repeat on every call that finds the mission complete.
    /// </summary>
    public void CheckMission()
    {
        if (CurrentMission.Complete())
        {
            PendingReward = true;
            if (onMissionOver != null)
            {
                onMissionOver(CurrentMission);
            }
            SaveManager.Save();
        }
    }

    private void Update()
    {
        // Past the last mission nothing is checked, which also keeps CurrentMission from indexing
        // beyond the list.
        if (SaveManager.Current.MissionData.currentMission >= missions.list.Length)
        {
            return;
        }
        if (m_Check)
        {
            CheckMission();
            m_Check = false;
        }
    }

    /// <summary>
    /// Entries are zeroed in place rather than removed, so the saved key arrays still list the same
    /// types and building entries keep their names.
    /// </summary>
    private void ClearEvents()
    {
        // Keys are copied to a list before the loop so values can be changed while iterating.
        var events = new List<MissionData.MissionType>(SaveManager.Current.MissionData.missionEvents.Keys);
        foreach (var key in events)
        {
            SaveManager.Current.MissionData.missionEvents[key] = false;
        }

        var amounts = new List<MissionData.MissionType>(SaveManager.Current.MissionData.missionAmounts.Keys);
        foreach (var key in amounts)
        {
            SaveManager.Current.MissionData.missionAmounts[key] = 0;
        }
        foreach (var data in SaveManager.Current.MissionData.buildingData)
        {
            data.Clear();
        }
    }

    /// <summary>
    /// Types never reported read as false here and as 0 from GetAmount.
    /// </summary>
    public bool HasEvent(MissionData.MissionType missionType)
    {
        if (!SaveManager.Current.MissionData.missionEvents.ContainsKey(missionType))
        {
            return false;
        }
        return SaveManager.Current.MissionData.missionEvents[missionType];
    }

    public int GetAmount(MissionData.MissionType missionType)
    {
        if (!SaveManager.Current.MissionData.missionAmounts.ContainsKey(missionType))
        {
            return 0;
        }

        return SaveManager.Current.MissionData.missionAmounts[missionType];
    }

    /// <summary>
    /// Each report marks the type as seen and adds one to its count, then leaves the completeness
    /// check to the next Update; three UseBoost reports make AdMultipliers 3.
    /// </summary>
    public void MissionEvent(MissionData.MissionType missionType)
    {
        if (SaveManager.Current.MissionData.missionEvents.ContainsKey(missionType))
        {
            SaveManager.Current.MissionData.missionEvents[missionType] = true;
        }
        else
        {
            SaveManager.Current.MissionData.missionEvents.Add(missionType, true);
        }

        if (SaveManager.Current.MissionData.missionAmounts.ContainsKey(missionType))
        {
            ++SaveManager.Current.MissionData.missionAmounts[missionType];
        }
        else
        {
            SaveManager.Current.MissionData.missionAmounts.Add(missionType, 1);
        }

        m_Check = true;
    }

    /// <summary>
    /// Finds an entry by exact name with a linear scan; an unknown name, string.Empty included the
    /// first time, adds a zeroed entry to the saved list, so even the GetBuilding readers can grow
    /// it.
    /// </summary>
    private BuildingData GetBuildingData(string aBuilding)
    {
        for (int i = 0; i < SaveManager.Current.MissionData.buildingData.Count; ++i)
        {
            BuildingData data = SaveManager.Current.MissionData.buildingData[i];
            if (data.type == aBuilding)
            {
                return data;
            }
        }
        var newData = new BuildingData();
        newData.type = aBuilding;
        SaveManager.Current.MissionData.buildingData.Add(newData);
        return newData;
    }

    /// <summary>
    /// Each tap counts for the named building and for the string.Empty entry, so "any building"
    /// missions see taps on every building.
    /// </summary>
    public void RegisterBuildingTap(string aBuilding)
    {
        BuildingData data = GetBuildingData(aBuilding);
        data.taps++;

        data = GetBuildingData(string.Empty);
        data.taps++;

        MissionEvent(MissionData.MissionType.BuildingTap);
    }

    /// <summary>
    /// Levels are counted twice the same way: one upgrade each on two buildings gives each of them
    /// 1 and the empty entry 2.
    /// </summary>
    public void RegisterBuildingLevel(string aBuilding)
    {
        BuildingData data = GetBuildingData(aBuilding);
        data.levels++;

        data = GetBuildingData(string.Empty);
        data.levels++;

        MissionEvent(MissionData.MissionType.BuildingLevel);
    }

    /// <summary>
    /// The aggregate is the maximum over buildings, not a sum: holds of 3 on one building and 2 on
    /// another leave it at 3.
    /// </summary>
    public void RegisterBuildingHold(string aBuilding)
    {
        BuildingData data = GetBuildingData(aBuilding);
        data.hold++;
        int newHold = data.hold;
        data = GetBuildingData(string.Empty);
        if (newHold > data.hold)
        {
            data.hold = newHold;
        }
        MissionEvent(MissionData.MissionType.BuildingLevelHold);
    }

    /// <summary>
    /// Resets only the named building; the string.Empty maximum is left unchanged.
    /// </summary>
    public void ClearBuildingHold(string aBuilding)
    {
        Debug.Log("Clear " + aBuilding);
        BuildingData data = GetBuildingData(aBuilding);
        data.hold = 0;
    }

    public int GetBuildingHold(string aBuilding)
    {
        return GetBuildingData(aBuilding).hold;
    }

    public int GetBuildingTaps(string aBuilding)
    {
        return GetBuildingData(aBuilding).taps;
    }

    public int GetBuildingLevels(string aBuilding)
    {
        return GetBuildingData(aBuilding).levels;
    }

    /// <summary>
    /// The reward and onClaimedReward run while CurrentMission still points at the finished
    /// mission; only then does the index advance, the counters clear and progress get saved before
    /// listeners hear of the next mission or the end.
    /// </summary>
    public void ClaimReward()
    {
        CurrentMission.ClaimReward();
        if (onClaimedReward != null)
        {
            onClaimedReward(CurrentMission);
        }
        PendingReward = false;
        ++SaveManager.Current.MissionData.currentMission;
        ClearEvents();
        SaveManager.Save();
        if (SaveManager.Current.MissionData.currentMission < missions.list.Length)
        {
            if (onNewMission != null)
            {
                onNewMission(CurrentMission);
            }
        }
        else
        {
            if (onMissionsEnd != null)
            {
                onMissionsEnd();
            }
        }
    }

    /// <summary>
    /// False once every mission in the list has been claimed.
    /// </summary>
    public bool HasMissions()
    {
        return SaveManager.Current.MissionData.currentMission < missions.list.Length;
    }
}
