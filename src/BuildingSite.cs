/*
 * Manages one building site: an empty look (build button plus EmptySiteObjects) or a single
 * building instance under Content, created from the prefab for BuildingType. Start sets up the
 * build button for the site's type. Spawn and SpawnInstant both run Prepare, which replaces any
 * existing building, wires its BuildingBehaviour and hides the empty look; Clear restores the
 * empty look. The Play methods only start the timelines assigned in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Playables;

public class BuildingSite : MonoBehaviour
{
    public string BuildingType;
    public Transform Content;

    public PlayableDirector CreatePlayableEarth;
    public PlayableDirector CreatePlayableMoon;
    public PlayableDirector UpgradePlayable;
    public PlayableDirector TapPlayable;
    public BuildingHUDNew BuildButton;

    public BuildingBehaviour BuildingBehaviour;

    public Transform ExchangePivot;
    public GameObject[] EmptySiteObjects;

    /// <summary>
    /// The site's index among its parent's children, so reordering siblings changes it.
    /// </summary>
    public int Slot
    {
        get
        {
            return transform.GetSiblingIndex();
        }
    }

    public virtual void Start()
    {
        BuildButton.Setup(this, BuildingTypes.ByName(BuildingType));
    }

    protected virtual void Prepare()
    {
        GameObject prefab = Game.Instance.FindBuildingPrefab(BuildingType);
        GameObject building = Instantiate(prefab);
        building.name = prefab.scene.name;

        if (BuildingBehaviour != null)
        {
            // The stats pivot of the old building is reparented onto this site below, so the old
            // building's own cleanup would not remove it. This runs before Content is cleared,
            // which destroys the old building.
            Destroy(BuildingBehaviour.StatsPivot.gameObject);
        }

        // DestroyImmediate is needed because Destroy is deferred to the end of the frame, which
        // would leave childCount unchanged and keep the loop running forever.
        while (Content.childCount > 0)
            DestroyImmediate(Content.GetChild(0).gameObject);

        BuildingBehaviour = building.GetComponent<BuildingBehaviour>();
        // BuildingType must name a type known to both the prefab lookup and BuildingTypes.ByName,
        // since both feed this setup.
        BuildingBehaviour.Setup(this, Game.Instance.Incremental.GetBuildingOfType(BuildingTypes.ByName(BuildingType)));

        building.transform.parent = Content.transform;
        building.transform.localPosition = Vector3.zero;
        building.transform.localRotation = Quaternion.identity;

        // SetParent keeps the world pose by default, so the pivot stays where it sat on the placed
        // building but is now owned by the site.
        BuildingBehaviour.StatsPivot.SetParent(transform);

        // Activated only after parenting and setup, so the building first appears already in
        // place.
        building.SetActive(true);
        BuildButton.gameObject.SetActive(false);
        for(int i =0; i< EmptySiteObjects.Length; i++)
        {
            EmptySiteObjects[i].SetActive(false);
        }
    }

    public void SpawnInstant()
    {
        Prepare();
        BuildingBehaviour.UpdateLevelIteration();
    }

    public void Spawn()
    {
        Prepare();
        Gui.Views.BuildingCreate.Push(GetComponentInChildren<BuildingBehaviour>(), this);
    }

    public void PlayUpgrade()
    {
        if (UpgradePlayable != null)
        {
            UpgradePlayable.Play();
        }
    }

    public void PlayCreate()
    {
        // The Moon timeline is chosen only if it is assigned and the current world is named
        // "Moon"; otherwise the Earth timeline plays, or nothing does if it is unassigned.
        if (CreatePlayableMoon != null && Game.Instance.World.World.Name == "Moon")
        {
            CreatePlayableMoon.Play();
        }
        else if (CreatePlayableEarth != null)
        {
            CreatePlayableEarth.Play();
        }
    }

    public void PlayTap()
    {
        if (TapPlayable != null)
        {
            // Stop before Play restarts the timeline from its start on each tap, even if it is
            // still running.
            TapPlayable.Stop();
            TapPlayable.Play();
        }
    }

    public void Clear()
    {
        // Uses the same immediate destruction as Prepare so that the loop ends.
        while (Content.childCount > 0)
            DestroyImmediate(Content.GetChild(0).gameObject);
        
        BuildButton.gameObject.SetActive(true);

        for (int i = 0; i < EmptySiteObjects.Length; i++)
        {
            EmptySiteObjects[i].SetActive(true);
        }
            
    }
}
