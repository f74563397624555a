/*
 * A generic singleton for components: Awake registers the first instance and OnDestroy clears it.
 * GetInstance searches the scene when nothing is registered and caches the object it finds.
 */
using UnityEngine;
using System;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	protected static T instance;
	
	protected virtual void Awake()
	{
		// A second instance only logs an error; it stays alive but is not registered.
		if (instance != null && instance != this)
		{
			Debug.LogError(string.Format("There are two instances of {0}!", typeof(T).FullName));
			return;
		}

		instance = (T) this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public static T Instance
	{
		get { return GetInstance(); }
	}

	public static T GetInstance()
	{
		if (instance != null)
		{
			return instance;
		}

		// When the search finds nothing, this throws instead of returning null.
		instance = (T) FindObjectOfType(typeof(T));
		if (instance == null)
		{
			throw new InvalidOperationException(string.Format("There is no {0}!", typeof(T).FullName));
		}

		return instance;
	}

	public static bool HasInstance()
	{
		if (instance != null)
		{
			return true;
		}
		
		// Unlike GetInstance, a failed search returns false instead of throwing.
		instance = (T) FindObjectOfType(typeof(T));
		return instance != null;
	}
}
