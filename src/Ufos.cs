/*
 * Spawns UFOs from a hidden template, one at a time, after random waits of MinTime to MaxTime
 * seconds. A spawn is skipped while drag is off, the start tutorial is unfinished, there are no
 * buildings or the GUI is fully hidden.
 */
using System;
using System.Collections;
using UnityEngine;

public class Ufos : MonoBehaviour
{
	public Ufo Template;
	public float MinTime = 6;
	public float MaxTime = 60;

	void Start()
	{
		Template.gameObject.SetActive(false);
		StartCoroutine(DoOvnis());
	}

	IEnumerator DoOvnis()
	{
		while(true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range (MinTime, MaxTime));
			if(!SingletonMonoBehaviour<Game>.Instance.WorldCamera.EnableDrag || !SaveManager.Current.StartTutorialComplete || SingletonMonoBehaviour<Game>.Instance.Incremental.Buildings.Count == 0 || Gui.Views.GlobalHideMask == PanelMask.Full)
				continue;
			Ufo ovni = Instantiate(Template.gameObject).GetComponent<Ufo>();
			ovni.gameObject.SetActive(true);
			// Waiting on Fly keeps only one UFO alive at a time.
			yield return ovni.Fly();
		}
	}
}
