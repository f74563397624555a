/*
 * Public methods suited to being wired as UnityEvent targets, such as tutorial custom actions,
 * that drive the world camera and building HUD effects. Methods taking a building name resolve it
 * to a building and do nothing if none exists. Camera moves use m_CameraTransitionTime unless a
 * time is passed in.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public class UITutorialActions : MonoBehaviour
{
	[SerializeField]
	private Vector3[] m_Positions;

	/// <summary>
	/// HUD of the "Workplace1" building, cached on first use and looked up again while it is still
	/// null.
	/// </summary>
	private BuildingHUDStats m_FarmStats;

	[SerializeField]
	private float m_CameraTransitionTime = 0.4f;

    public void PopTechList()
    {
        Gui.Views.TechList.Pop();
    }

    public void PlayDinoTutorial()
    {
        Gui.Views.TopBar.Play("DinoTutorial");
    }

	public void StopCameraMovement()
	{
		Game.Instance.WorldCamera.EnableDrag = false;
		Game.Instance.WorldCamera.EnableZoom = false;
	}

	public void ResumeCameraMovement()
	{
		Game.Instance.WorldCamera.EnableDrag = true;
		Game.Instance.WorldCamera.EnableZoom = true;
	}

	public void LookAtBuilding(string aBuilding)
	{
		Building b = Game.Instance.Incremental.GetBuildingOfType(ResourceList<BuildingType, BuildingTypes>.ByName(aBuilding));
		if (b != null)
		{
			BuildingHUDStats hud = Gui.Views.BuildingStats.GetBuildingHud(b);
			// Starts the look-at move, sets the distance to 100 at once, then transitions from the
			// custom follow mode.
			Game.Instance.WorldCamera.LookAt(hud.BuildingBehaviour.transform.position + GameVars.BuildingCenterOffset, m_CameraTransitionTime);
			Game.Instance.WorldCamera.Distance = 100f;

			Game.Instance.WorldCamera.TransitionFromCustom(Game.Instance.WorldCamera.CustomFollow, m_CameraTransitionTime);
		}
	}

	public void SetFarmTapTutorialActive(bool value)
	{
		if (m_FarmStats == null)
			m_FarmStats = Gui.Views.BuildingStats.GetBuildingHud(Game.Instance.Incremental.GetBuildingOfType(ResourceList<BuildingType, BuildingTypes>.ByName("Workplace1")));

		if (m_FarmStats != null)
		{
			// true shows the tap hint directly; false plays an exit animation instead of
			// deactivating it.
			if (value)
				m_FarmStats.TapTutorial.SetActive(value);
			else
				m_FarmStats.Play("UpgradeTutorialExit");
		}
	}

	public void PlayCostHighlightTimeline(string aBuilding)
	{
		Building b = Game.Instance.Incremental.GetBuildingOfType(ResourceList<BuildingType, BuildingTypes>.ByName(aBuilding));
		if (b != null)
		{
			BuildingHUDStats hud = Gui.Views.BuildingStats.GetBuildingHud(b);
			hud.CostHighlightTimeline.Play();
		}
	}

	public void StopCostHighlightTimeline(string aBuilding)
	{
		Building b = Game.Instance.Incremental.GetBuildingOfType(ResourceList<BuildingType, BuildingTypes>.ByName(aBuilding));
		if (b != null)
		{
			BuildingHUDStats hud = Gui.Views.BuildingStats.GetBuildingHud(b);
			hud.CostHighlightTimeline.Stop();
			// Rewinding to 0 and evaluating after Stop shows the first frame, which resets the
			// highlight's visuals.
			hud.CostHighlightTimeline.time = 0;
			hud.CostHighlightTimeline.Evaluate();
		}
	}

	public void PlayRateHighlightTimeline(string aBuilding)
	{
		Building b = Game.Instance.Incremental.GetBuildingOfType(ResourceList<BuildingType, BuildingTypes>.ByName(aBuilding));
		if (b != null)
		{
			BuildingHUDStats hud = Gui.Views.BuildingStats.GetBuildingHud(b);
			hud.RateHighlightTimeline.Play();
		}
	}

	public void StopRateHighlightTimeline(string aBuilding)
	{
		Building b = Game.Instance.Incremental.GetBuildingOfType(ResourceList<BuildingType, BuildingTypes>.ByName(aBuilding));
		if (b != null)
		{
			BuildingHUDStats hud = Gui.Views.BuildingStats.GetBuildingHud(b);
			hud.RateHighlightTimeline.Stop();
			hud.RateHighlightTimeline.time = 0;
			hud.RateHighlightTimeline.Evaluate();
		}
	}

	public void CameraLookAt(int target)
	{
		// target indexes m_Positions, so it must be within the serialized array.
		Game.Instance.WorldCamera.LookAt(m_Positions[target], m_CameraTransitionTime);
	}

	public void CameraDistance(float distance)
	{
		StartCoroutine(ZoomCoroutine(distance, m_CameraTransitionTime));
	}

	/// <summary>
	/// Eases the camera distance from its current value to target with a cubic in-out curve, then
	/// snaps to target. From 50 to 100, the midpoint of duration gives 75.
	/// </summary>
	IEnumerator ZoomCoroutine(float target, float duration)
	{
		float start = Game.Instance.WorldCamera.Distance;
		float time = 0;
		while (time < duration)
		{
			float t = Tween.CubicEaseInOut(time, 0, 1, duration);
			Game.Instance.WorldCamera.Distance = Mathf.Lerp(start, target, t);
			time += Time.deltaTime;
			// Advances once per frame.
			yield return null;
		}
		Game.Instance.WorldCamera.Distance = target;
	}

	public void CameraTransitionFromCustom(float transitionTime)
	{
		Game.Instance.WorldCamera.TransitionFromCustom(Game.Instance.WorldCamera.CustomFollow, transitionTime);
	}
}
