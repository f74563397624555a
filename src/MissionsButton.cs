/*
 * Switches a missions button's image between the reward-available and no-reward sprites, and
 * deactivates the button when there are no missions.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MissionsButton : MonoBehaviour
{
    public Image image;
    public Sprite rewardAvailableSprite;
    public Sprite noRewardSprite;

    void Start()
    {
        // The coroutine runs on the Game instance so it continues even if this object is inactive
        // or gets deactivated by SetSprite.
        Game.Instance.StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        while (!Game.Instance.Ready)
        {
            yield return null;
        }

        // Subscribes only after Game is ready; each mission event refreshes the sprite.
        MissionsManager.Inst.onMissionOver += (mission) => { SetSprite(); };
        MissionsManager.Inst.onNewMission += (mission) => { SetSprite(); };
        MissionsManager.Inst.onMissionsEnd += SetSprite;

        SetSprite();
    }

    void SetSprite()
    {
        if (!MissionsManager.Inst.HasMissions())
        {
            gameObject.SetActive(false);
            return;
        }


        if (MissionsManager.Inst.PendingReward)
        {
            image.sprite = rewardAvailableSprite;
        }
        else
        {
            image.sprite = noRewardSprite;
        }
    }
}
