/*
 * Describes one milestone as a type and a target amount, measured against the single saved counter
 * for the current milestone: it is complete once that counter reaches the target, and its
 * localized text has the target filled into the {C} placeholder.
 */
using I2.Loc;
using UnityEngine;

public class MilestoneDef
{
    public int Level;

    public BigNum CurrentValue
    {
        get
        {
            // Every type reads the saved counter that ReportProgress adds to for the current milestone.
            return SaveManager.Current.CurrentMilestoneCount;
        }
    }

    public bool Complete
    {
        get
        {
            return CurrentValue >= Target;
        }
    }

    public string Description
    {
        get
        {
            var desc = ScriptLocalization.Get("Milestone" + Type.ToString());
            if (string.IsNullOrEmpty(desc))
            {
                Debug.LogError("Localized text not found for milestone " + Type);
                return Type.ToString() + " " + Target.ToString();
            }

            return desc.Replace("{C}", Target.ToString());
        }
    }

    public MilestoneType Type;
    public BigNum Target;

    public MilestoneDef(MilestoneType type, BigNum target)
    {
        Type = type;
        Target = target;
    }

    public float Progress
    {
        get
        {
            // Progress is the counter divided by the target and clamped to 0..1; a counter of 30
            // against a target of 50 gives 0.6.
            return Mathf.Clamp01((float)(CurrentValue / Target).Value);
        }
    }
}
