/*
 * Deactivates its object whenever a game instance exists and runs in low-performance mode; this is
 * checked at Start and on each enable.
 */
using UnityEngine;

public class DisableOnLowPerformance : MonoBehaviour
{
	private void Start()
	{
		if(SingletonMonoBehaviour<Game>.HasInstance() &&
		   SingletonMonoBehaviour<Game>.Instance.LowPerformance)
		{
			gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		if(SingletonMonoBehaviour<Game>.HasInstance() &&
		   SingletonMonoBehaviour<Game>.Instance.LowPerformance)
		{
			gameObject.SetActive(false);
		}
	}
}
