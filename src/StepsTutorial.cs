/*
 * Runs a serialized list of tutorial steps in order. Instant steps (custom action, timeline play
 * or seek, tap gift) finish inside PlayStep and call Next directly, so one call can chain through
 * several of them. Wait steps set up state in PlayStep, and Update then polls them each frame
 * until their condition holds. Next moves the index forward and raises onTutorialDone after the
 * last step. onStep fires as each step begins, flagging a non-wait step that directly follows a
 * wait step.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

public class StepsTutorial : MonoBehaviour
{
    [SerializeField]
    private TutorialStep[] m_Steps;

    [SerializeField]
    private bool m_Debug;

    /// <summary>
    /// Index into m_Steps; reaching m_Steps.Length means Done.
    /// </summary>
    private int m_CurrentStep;
    private PlayableDirector m_LastTimeline;

    /// <summary>
    /// Seconds since the current step started. It is reset in PlayStep, grows at the end of Update,
    /// and only WaitTime reads it.
    /// </summary>
    private float m_Time;
    /// <summary>
    /// Tap total captured when a WaitTaps step starts, truncated to int.
    /// </summary>
    private int m_LastTaps;
    /// <summary>
    /// Building found by PlayStep for improvement and building-cost steps; the improvement waits
    /// retry the lookup while it is null.
    /// </summary>
    private Building m_Building;

    /// <summary>
    /// Raised by Input() and cleared when a WaitInput step starts, so input given before that step
    /// doesn't count.
    /// </summary>
    private bool m_Input;
    public event Action<int, bool> onStep;

    public int CurrentStep
    {
        get
        {
            return m_CurrentStep;
        }
    }

    public bool Playing { get; private set; }

    public event Action onTutorialDone;

    public bool Done
    {
        get
        {
            return m_CurrentStep >= m_Steps.Length;
        }
    }

    /// <summary>
    /// Resumes at aStartStep only if the step before it is a wait step; otherwise starts over. For
    /// example, 5 after a WaitInput gives 5, 5 after a CustomAction gives 0, and 0 has no previous
    /// step so it gives 0.
    /// </summary>
    public void StartTutorial(int aStartStep = 0)
    {
        TutorialStep previous = GetStepData(aStartStep - 1);
        if (previous != null && previous.IsWait)
            m_CurrentStep = aStartStep;
        else
            m_CurrentStep = 0;

        Playing = true;
        PlayStep();
    }

    public void Input()
    {
        m_Input = true;
    }

    private void PlayStep()
    {
        TutorialStep step = m_Steps[m_CurrentStep];
        PlayStep(step);
    }

    private void PlayStep(TutorialStep aStep)
    {
        if (onStep != null)
        {
            TutorialStep previous = GetStepData(m_CurrentStep - 1);
            bool outOfWait = previous != null && previous.IsWait && !aStep.IsWait;
            onStep(m_CurrentStep, outOfWait);
        }

        if (m_Debug)
            Debug.Log("Play " + m_CurrentStep);

        // Each instant branch ends with Next, which plays the following step right away.
        if (aStep.stepType == TutorialStep.StepType.CustomAction)
        {
            aStep.customAction.Invoke();
            Next();
        }
        else if (aStep.stepType == TutorialStep.StepType.Timeline)
        {
            aStep.timeline.Play();
            m_LastTimeline = aStep.timeline;
            Next();
        }
        else if (aStep.stepType == TutorialStep.StepType.TimelinePosition)
        {
            // Seeks the timeline and evaluates it without playing, and records it so a later
            // WaitTimeline checks this director.
            aStep.timeline.time = aStep.time;
            aStep.timeline.Evaluate();
            m_LastTimeline = aStep.timeline;
            Next();
        }
        else if (aStep.stepType == TutorialStep.StepType.GiftTaps)
        {
            // Tops Taps up to exactly the cost of upgrading the named building to level amount.
            // With a cost of 50 and 20 held, it gifts 30; if enough is already held, nothing is
            // added.
            IncrementalAmount upgradeCost = BuildingHUDStats.UpgradeCostToLevel(ResourceList<BuildingType, BuildingTypes>.ByName(aStep.buildingName), aStep.amount);
            double cost = upgradeCost.Amount.Value;
            IncrementalAmount tapsHas = Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps);
            double giftAmount = cost - tapsHas.Amount.Value;

            if (giftAmount > 0)
            {
                Game.Instance.Incremental.IncrementAmount(
                    new IncrementalAmount(IncrementalCurrency.Taps, new BigNum(giftAmount)));
            }

            Next();
        }
        else if (aStep.stepType == TutorialStep.StepType.WaitTaps)
        {
            m_LastTaps = (int)Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount.Value;
        }
        else if (aStep.stepType == TutorialStep.StepType.WaitForImprovementLevel
            || aStep.stepType == TutorialStep.StepType.WaitForImprovementCost)
        {
            m_Building = Game.Instance.Incremental.GetBuildingOfType(ResourceList<BuildingType, BuildingTypes>.ByName(aStep.buildingName));
        }
        else if (aStep.stepType == TutorialStep.StepType.WaitInput)
        {
            m_Input = false;
        }
        else if (aStep.stepType == TutorialStep.StepType.WaitForBuildingCost)
        {
            m_Building = Game.Instance.Incremental.GetBuildingOfType(
                ResourceList<BuildingType, BuildingTypes>.ByName(aStep.buildingName));
        }

        m_Time = 0f;
        // Wait steps skip their next Update, so their condition is checked no earlier than one
        // frame later.
        if (aStep.IsWait)
            m_SkipFrame = true;
    }

    private void Next()
    {
        m_CurrentStep++;
        if (m_CurrentStep < m_Steps.Length)
            PlayStep();
        else
        {
            // Past the last step, playback stops and onTutorialDone fires once.
            Playing = false;
            if (onTutorialDone != null)
                onTutorialDone();
        }
    }

    private Panel GetPanel(TutorialStep.PanelEnum aPanel)
    {
        switch (aPanel)
        {
            case TutorialStep.PanelEnum.DinoUnlock:
                return Gui.Views.DinoUnlock;
            case TutorialStep.PanelEnum.BuildingCreate:
                return Gui.Views.BuildingCreate;
        }

        // Unmapped panel values give null.
        return null;
    }

    public bool m_SkipFrame;

    private bool CanAffordDino()
    {
        // Affordability is measured against the first entry of DinoCosts only.
        return Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount >= GameVars.DinoCosts[0].Amount;
    }

    void Update()
    {
        // Nothing is polled once every step is done or playback is stopped.
        if (Done || !Playing)
            return;

        if (m_SkipFrame)
        {
            m_SkipFrame = false;
            return;
        }

        TutorialStep step = m_Steps[m_CurrentStep];
        if (step.stepType == TutorialStep.StepType.WaitTime)
        {
            if (m_Time >= step.time)
                Next();
        }
        else if (step.stepType == TutorialStep.StepType.WaitTaps)
        {
            BigNum taps = Game.Instance.Incremental.GetAmount(IncrementalCurrency.Taps).Amount;
            // Counts taps gained since the step started: with 10 at the start and amount 5, the
            // step ends at 15.
            if (taps - (BigNum)m_LastTaps >= (BigNum)step.amount)
                Next();
        }
        else if (step.stepType == TutorialStep.StepType.WaitTimeline)
        {
            // Ends when no timeline was recorded, when it has reached its duration, or when it
            // isn't playing, so a timeline that was only seeked passes at once.
            if (m_LastTimeline == null
                || m_LastTimeline.time >= m_LastTimeline.duration
                || m_LastTimeline.state != PlayState.Playing)
            {
                Next();
            }
        }
        else if (step.stepType == TutorialStep.StepType.WaitForDinoCost)
        {
            if (CanAffordDino())
                Next();
        }
        else if (step.stepType == TutorialStep.StepType.WaitForTotalDinos)
        {
            if (Game.Instance.Incremental.DinosTotal >= step.amount)
                Next();
        }
        else if (step.stepType == TutorialStep.StepType.WaitForPanelVisible)
        {
            // value true waits for the panel to show; false waits for it to hide.
            if (GetPanel(step.panel).Visible == step.value)
                Next();
        }
        else if (step.stepType == TutorialStep.StepType.WaitForBuilding)
        {
            if (Game.Instance.Incremental.GetBuildingOfType(
                ResourceList<BuildingType, BuildingTypes>.ByName(step.buildingName)) != null)
            {
                Next();
            }
        }
        else if (step.stepType == TutorialStep.StepType.WaitForImprovementLevel)
        {
            if (m_Building == null)
                m_Building = Game.Instance.Incremental.GetBuildingOfType(ResourceList<BuildingType, BuildingTypes>.ByName(step.buildingName));
            if (m_Building != null && m_Building.ImprovementLevel >= step.amount)
                Next();
        }
        else if (step.stepType == TutorialStep.StepType.WaitInput)
        {
            if (m_Input)
                Next();
        }
        else if (step.stepType == TutorialStep.StepType.WaitForBuildingCost)
        {
            // If PlayStep already found the building, the step ends at once. Otherwise it waits
            // until the building's purchase is affordable.
            if (m_Building == null)
            {
                if (Game.Instance.Incremental.CanBuy(
                    ResourceList<BuildingType, BuildingTypes>.ByName(step.buildingName).IncrementalUpgrade))
                {
                    Next();
                }
            }
            else
            {
                Next();
            }
        }
        else if (step.stepType == TutorialStep.StepType.WaitForImprovementCost)
        {
            // Finishes once the building has reached the step's level, or the cost of reaching it is
            // affordable. The building may not exist when the step starts, so the lookup repeats
            // until it does.
            BuildingType buildingType = ResourceList<BuildingType, BuildingTypes>.ByName(step.buildingName);

            if (m_Building == null)
                m_Building = Game.Instance.Incremental.GetBuildingOfType(buildingType);

            if (m_Building != null && m_Building.ImprovementLevel >= step.amount)
                Next();
            else if (Game.Instance.Incremental.CanAfford(BuildingHUDStats.UpgradeCostToLevel(buildingType, step.amount)))
                Next();
        }

        // Also runs on frames where Next was called, so a newly started step's time may begin one
        // frame's delta above zero.
        m_Time += Time.deltaTime;
    }

    /// <summary>
    /// Returns null for any index outside the list, which callers use to mean there is no previous
    /// step.
    /// </summary>
    public TutorialStep GetStepData(int aStep)
    {
        if (aStep >= 0 && aStep < m_Steps.Length)
            return m_Steps[aStep];
        else
            return null;
    }
}

/// <summary>
/// Settings for one step. Each StepType reads only some of them: time for WaitTime and
/// TimelinePosition, amount for tap, dino and level targets, panel and value for
/// WaitForPanelVisible.
/// </summary>
[Serializable]
public class TutorialStep
{
    public string name;
    public StepType stepType;
    public UnityEvent customAction;
    public PlayableDirector timeline;
    public float time;
    public int amount;
    public PanelEnum panel;
    public bool value;
    public string buildingName;

    /// <summary>
    /// True for all eleven Wait types. Steps of those types are advanced by Update rather than by
    /// PlayStep.
    /// </summary>
    public bool IsWait
    {
        get
        {
            return stepType == StepType.WaitForBuilding
                || stepType == StepType.WaitForBuildingCost
                || stepType == StepType.WaitForDinoCost
                || stepType == StepType.WaitForImprovementLevel
                || stepType == StepType.WaitForImprovementCost
                || stepType == StepType.WaitForPanelVisible
                || stepType == StepType.WaitForTotalDinos
                || stepType == StepType.WaitInput
                || stepType == StepType.WaitTaps
                || stepType == StepType.WaitTime
                || stepType == StepType.WaitTimeline;
        }
    }

    public enum PanelEnum
    {
        DinoUnlock,
        BuildingCreate
    }

    /// <summary>
    /// Unity stores enum fields as integers, so reordering these values changes the steps already
    /// set up in scenes.
    /// </summary>
    public enum StepType
    {
        WaitTime,
        WaitTimeline,
        WaitInput,
        Timeline,
        CustomAction,
        WaitTaps,
        WaitForDinoCost,
        WaitForTotalDinos,
        WaitForPanelVisible,
        WaitForBuilding,
        WaitForImprovementLevel,
        WaitForBuildingCost,
        WaitForImprovementCost,
        GiftTaps,
        TimelinePosition,
    }
}
