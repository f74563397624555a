/*
 * Asset-backed list of all Dino definitions, looked up by name through ResourceList.
 */
using UnityEngine;

public class Dinos : ResourceList<Dino, Dinos>
{
	public Dinos ()
	{
	
	}
}
