/*
 * Panel whose Start runs, on the Gui singleton, a coroutine that only waits until the game is
 * ready.
 */
using System.Collections;
using System.Collections.Generic;

public class BuildingsPanel : Panel
{
	public override void Start()
	{
		base.Start();
		SingletonMonoBehaviour<Gui>.Instance.StartCoroutine(Init());
	}

	IEnumerator Init()
	{
		while(!Game.Instance.Ready)
		{
			yield return null;
		}

	}

}
