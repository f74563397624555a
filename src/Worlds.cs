/*
 * An ordered list of worlds. NextWorld returns the name of the entry after the given world, or
 * null for the last world or an unknown one.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "Studio/Worlds")]
public class Worlds : ResourceList<World, Worlds>
{
	public Worlds ()
	{
	}

	public string NextWorld(string world)
	{
		for(int i = 0; i + 1 < List.Length; i ++)
			if(List[i].Name == world)
				return List[i + 1].Name;
		return null;
	}
}
