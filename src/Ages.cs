/*
 * An editor-creatable asset that holds the list of ages.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "Studio/Ages")]
public class Ages : ResourceList<Age, Ages>
{
}
