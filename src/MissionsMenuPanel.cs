/*
 * Shows the current mission or, while a reward is pending, the reward with a claim button. After
 * the game is ready, it subscribes to MissionsManager events: new or finished missions refresh the
 * content, and the end of missions or a claimed reward hides the panel. If there are no missions
 * at start, the panel hides at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Playables;
using TMPro;

public class MissionsMenuPanel : Panel
{
    public Button CloseButton;
    public GameObject missionContainer;
    public TextSource missionContent;
    public GameObject rewardContainer;
    public TextSource rewardContent;
    public Button claimRewardButton;

    public override void Start()
    {
        base.Start();
        Game.Instance.StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        while (!Game.Instance.Ready)
        {
            yield return null;
        }

        MissionsManager.Inst.onNewMission += UpdateMissionContent;
        MissionsManager.Inst.onMissionOver += UpdateMissionContent;
        MissionsManager.Inst.onMissionsEnd += Hide;
        MissionsManager.Inst.onClaimedReward += mission => Hide();

        if (MissionsManager.Inst.HasMissions())
        {
            UpdateMissionContent(MissionsManager.Inst.CurrentMission);
        }
        else
        {
            Hide();
        }

        CloseButton.onClick.AddListener(Hide);        
        claimRewardButton.onClick.AddListener(ClaimReward);
    }

    public void UpdateMissionContent(Mission aMission)
    {
        if (MissionsManager.Inst.PendingReward)
        {
            rewardContainer.SetActive(true);
            missionContainer.SetActive(false);
        }
        else
        {
            rewardContainer.SetActive(false);
            missionContainer.SetActive(true);
        }

        // Both text sources are filled whichever container is active.
        aMission.SetRewardTextSource(rewardContent);
        aMission.SetTextSource(missionContent);        
    }

    public void ClaimReward()
    {
        // Plays the "Reward" animation before claiming; the claim raises onClaimedReward, and the
        // handler set in Init then hides the panel.
        Play("Reward");
        MissionsManager.Inst.ClaimReward();
    }
}
