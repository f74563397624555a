/*
 * An editor-creatable asset that lists the workplace building types.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "Studio/BuildingTypes")]
public class BuildingTypes : ResourceList<BuildingType, BuildingTypes>
{
}
