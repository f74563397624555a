/*
 * Generic base for per-kind resource tables. Ts is the concrete ScriptableObject, loaded lazily
 * from Resources by its class name, and T is the entry type. The array and a name-keyed dictionary
 * are built on first access. They are cached in statics for each closed generic type until Reload
 * clears them, so the next access reloads them.
 */
using UnityEngine;
using System.Collections.Generic; 

public class ResourceList<T, Ts> : ScriptableObject where T : ResourceType where Ts : ResourceList<T, Ts> 
{
	public T[] SerializeList;

	private static T[] list;

	private static Ts instance;

	static private System.Collections.Generic.Dictionary<string, T> dictionary;

	public static T[] List
	{
		get
		{
			if(list == null)
				list = Instance.SerializeList;
			return list;
		}
	}

	public static System.Collections.Generic.Dictionary<string, T> Dictionary
	{
		get
		{
			if(dictionary == null)
			{
				dictionary = new System.Collections.Generic.Dictionary<string, T>();

				for(int i = 0; i < List.Length; i ++)
				{
					// When names repeat, the last entry wins.
					dictionary[List[i].Name] = List[i];
				}
			}
			return dictionary;
		}
	}

	public static Ts Instance
	{
		get
		{
			if(instance == null)
				instance = Resources.Load<Ts>(typeof(Ts).Name);
			return instance;
		}
	}

	public static T ByName(string name)
	{
		// Both a null name and an unknown name log an error with a stack trace and return null.
		if(name == null)
		{
			Debug.LogError(typeof(Ts).Name + ".ByName: null name " + name + "\n" + UnityEngine.StackTraceUtility.ExtractStackTrace());
			return null;
		}

			T result = null;
		Dictionary.TryGetValue(name, out result);

		if(result == null)
		{
			Debug.LogError(typeof(Ts).Name + ".ByName: unknown " + name + "\n" + UnityEngine.StackTraceUtility.ExtractStackTrace()); 
		}
		return result;
	}

	public static void Reload()
	{
		list = null;
		instance = null;
		dictionary = null;
	}
}
