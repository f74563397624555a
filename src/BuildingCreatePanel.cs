/*
 * Level-up panel variant shown when something is created: it labels itself with the item's
 * localized name and description, and it plays the site's create animation instead of the upgrade
 * one. A second Push overload handles generic-state objects. That overload runs its own timed
 * activation and create coroutines and stores an optional callback, which the next Hide invokes
 * once and then clears.
 */
using System;
using System.Collections;
using UnityEngine;

public class BuildingCreatePanel : BuildingLevelUpPanel
{
    public TextSource Name;
    public TextSource Description;

    /// <summary>
    /// Multicast: several generic Push calls before one Hide add callbacks that all run together on
    /// that Hide.
    /// </summary>
    private event Action m_Callback;

    public override void Push(BuildingBehaviour buildingBehaviour, BuildingSite site)
    {
        base.Push(buildingBehaviour, site);
        Name.SetLocalizedKey(buildingBehaviour.Building.BuildingType.DisplayNameKey);
        Description.SetLocalizedKey(buildingBehaviour.Building.BuildingType.DescriptionKey);
    }

    public void Push(GenericStateBehaviour aGenericState, GenericStateWorldObject worldObject, Action aCallback)
    {
        Push();
        // Passing true finds the camera even on an inactive child.
        Game.Instance.WorldCamera.CustomFollow = aGenericState.GetComponentInChildren<Camera>(true);
        Game.Instance.WorldCamera.AudioListener.transform.localPosition = Vector3.back * 100;

        // These coroutines are not stored in the base class's fields, so Hide and the background
        // tap do not stop them.
        StartCoroutine(BuildGenericCoroutine(aGenericState));

        StartCoroutine(GenericUpgradeCoroutine(worldObject));
        if(aCallback != null)
        {
            m_Callback += aCallback;
        }
        Name.SetLocalizedKey(worldObject.GenericStateRef.Resource.DisplayNameKey);
        Description.SetLocalizedKey(worldObject.GenericStateRef.Resource.DescriptionKey);
    }

    private IEnumerator BuildGenericCoroutine(GenericStateBehaviour aGenericState)
    {
        yield return new WaitForSeconds(TimeToChangeBuilding);
        aGenericState.Activate();
    }

    private IEnumerator GenericUpgradeCoroutine(GenericStateWorldObject worldObject)
    {
        yield return new WaitForSeconds(TimeToSiteUpgrade);
        worldObject.PlayCreate();
    }

    public override void PlayTimeline()
    {
        site.PlayCreate();
    }

    public override void Hide()
    {
        base.Hide();
        if (m_Callback != null)
        {
            m_Callback();
            m_Callback = null;
        }
    }
}
