/*
 * Logs this object's name when Unity calls Awake and again when it calls Start.
 */
using UnityEngine;

public class AwakeDebug : MonoBehaviour
{
	private void Start()
	{
		Debug.Log("Start " + name);
	}

	private void Awake()
	{
		Debug.Log("Awake " + name);
	}
}
