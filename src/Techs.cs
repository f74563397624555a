/*
 * Asset-backed lookup table of Tech entries by name.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "Studio/Techs")]
public class Techs : ResourceList<Tech, Techs>
{
	public Techs ()
	{
	}
}
