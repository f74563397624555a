/*
 * Asset-backed lookup table of GenericResource entries by name.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "Studio/Generics")]
public class GenericResources : ResourceList<GenericResource, GenericResources>
{

}
