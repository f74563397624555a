using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of a building scene, placed on a BuildingSite. It shows one model per level iteration.
/// </summary>
public class BuildingBehaviour : AudioRangeBehaviour
{
    public Building Building;
    public Transform StatsPivot;
    // Model i is shown at level iteration i; higher iterations keep the last model.
    public GameObject[] LevelModels;
    public Animator TapAnimator;

    // Filled by the DinoInBuilding children as they are enabled.
    [NonSerialized]
    public List<DinoInBuilding> Dinos = new List<DinoInBuilding>();

    public void Setup(BuildingSite site, Building building)
    {
        Building = building;
    }

    public void UpdateLevelIteration()
    {
        int shown = Mathf.Min(Building.LevelIterations, LevelModels.Length - 1);
        for (int i = 0; i < LevelModels.Length; i++)
        {
            LevelModels[i].SetActive(i == shown);
        }
    }

    public void TapBuilding()
    {
        MissionsManager.Inst.RegisterBuildingTap(Building.BuildingTypeName);
    }

    public void TapWorld()
    {
        if (TapAnimator != null)
        {
            TapAnimator.SetTrigger("shake");
        }
    }
}
