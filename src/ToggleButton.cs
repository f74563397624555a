/*
 * Button that shows one of two states: setting Toggle activates On or Off and enables the matching
 * graphic, skipping any that are unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : UnityEngine.UI.Button
{
	public GameObject On;
	public GameObject Off;
	
	public Graphic OnGraphic;
	public Graphic OffGraphic;

	private bool toggle;
	public bool Toggle
	{
		get{ return toggle; }
		set
		{
			toggle = value;
			if (On)
				On.SetActive (toggle);
			if (Off)
				Off.SetActive (!toggle);
			
			if (OnGraphic)
				OnGraphic.enabled = toggle;
			
			if (OffGraphic)
				OffGraphic.enabled = !toggle;
		}
	}
}
