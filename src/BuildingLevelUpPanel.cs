/*
 * Panel shown when a building advances a level iteration. Push points the world camera at the
 * building's own camera and starts two timed coroutines. One calls UpdateLevelIteration on the
 * building after TimeToChangeBuilding; the other plays the site timeline after TimeToSiteUpgrade.
 * Tapping the background skips ahead: it samples the intro at its end, cancels both coroutines and
 * refreshes the building at once. Hide clears the camera follow and does the same cleanup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BuildingLevelUpPanel : Panel
{
    public Button CloseButton;
    public Button BackgroundButton;
    public float TimeToChangeBuilding;
    public float TimeToSiteUpgrade;
    private BuildingBehaviour buildingBehaviour;
    protected BuildingSite site;
    /// <summary>
    /// Kept so the background tap and Hide can stop pending coroutines; set to null once stopped.
    /// </summary>
    private IEnumerator changeBuildingCoroutine;
    private IEnumerator siteUpgradeCoroutine;

    public override void Start()
    {
        base.Start();
        CloseButton.onClick.AddListener(Pop);
        BackgroundButton.onClick.AddListener(() => {
            if (IsPlaying)
            {
                Sample("Intro", 1f);
            }

            if (changeBuildingCoroutine != null)
            {
                StopCoroutine(changeBuildingCoroutine);
                changeBuildingCoroutine = null;
            }
            if (siteUpgradeCoroutine != null)
            {
                StopCoroutine(siteUpgradeCoroutine);
                siteUpgradeCoroutine = null;
            }
            if (buildingBehaviour)
            {
                buildingBehaviour.UpdateLevelIteration();
            }
        });
    }

    public virtual void Push(BuildingBehaviour buildingBehaviour, BuildingSite site)
    {
        Push();
        this.buildingBehaviour = buildingBehaviour;
        this.site = site;
        Game.Instance.WorldCamera.CustomFollow = buildingBehaviour.GetComponentInChildren<Camera>();
        Game.Instance.WorldCamera.AudioListener.transform.localPosition = Vector3.back * 100;
        // The assignment inside the call stores the enumerator so it can later be passed to
        // StopCoroutine.
        StartCoroutine(changeBuildingCoroutine = ChangeBuildingCoroutine());
        StartCoroutine(siteUpgradeCoroutine = SiteUpgradeCoroutine());
    }

    private IEnumerator ChangeBuildingCoroutine()
    {
        yield return new WaitForSeconds(TimeToChangeBuilding);
        if (buildingBehaviour)
        {
            buildingBehaviour.UpdateLevelIteration();
        }
    }

    private IEnumerator SiteUpgradeCoroutine()
    {
        yield return new WaitForSeconds(TimeToSiteUpgrade);
        PlayTimeline();
    }

    /// <summary>
    /// Overridable step; the create panel plays the site's create animation here instead.
    /// </summary>
    public virtual void PlayTimeline()
    {
        site.PlayUpgrade();
    }

    public override void Hide()
    {
        base.Hide();
        Game.Instance.WorldCamera.CustomFollow = null;
        if (changeBuildingCoroutine != null)
        {
            StopCoroutine(changeBuildingCoroutine);
            changeBuildingCoroutine = null;
        }
        if (siteUpgradeCoroutine != null)
        {
            StopCoroutine(siteUpgradeCoroutine);
            siteUpgradeCoroutine = null;
        }
        // Refreshing here lets the building reach its new state even if the panel closes before
        // the timer fires.
        if (buildingBehaviour)
        {
            buildingBehaviour.UpdateLevelIteration();
        }
    }
}
