/*
 * Holds the fixed milestone sequence and tracks the player's place in it through the saved
 * MilestoneLevel, which counts from one, and one shared progress counter.
 */
using System.Collections.Generic;
using UnityEngine;

public class MilestoneManager : MonoBehaviour
{
    public List<MilestoneDef> Milestones = new List<MilestoneDef>()
    {
        new MilestoneDef(MilestoneType.TapTarget, 50),
        new MilestoneDef(MilestoneType.DinoCapacity, 10),
        new MilestoneDef(MilestoneType.Jobs, 10),
        new MilestoneDef(MilestoneType.Dinos, 40),
    };

    public MilestoneDef CurrentMilestone
    {
        get
        {
            // MilestoneLevel 1 selects the first entry; once the level passes the list's end, null
            // means every milestone has been claimed.
            var index = SaveManager.Current.MilestoneLevel - 1;
            if (index >= Milestones.Count)
            {
                return null;
            }
            return Milestones[index];
        }
    }

    public void ClaimMilestone()
    {
        var milestone = CurrentMilestone;
        if (milestone != null && milestone.Complete)
        {
            // The counter is reset before the level advances, so the next milestone starts from
            // zero.
            SaveManager.Current.CurrentMilestoneCount = 0;
            SaveManager.Current.MilestoneLevel++;
            SaveManager.Save();
        }
    }

    public void ReportProgress(MilestoneType type, float value)
    {
        // Progress of any other type is dropped, not kept for a later milestone.
        if (CurrentMilestone != null && CurrentMilestone.Type == type)
        {
            SaveManager.Current.CurrentMilestoneCount += value;
            SaveManager.Save();
        }
    }
}
