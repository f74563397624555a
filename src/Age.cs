using System;
using UnityEngine;

/// <summary>
/// Has only a name; the techs name the age they belong to.
/// </summary>
[Serializable]
public class Age : ResourceType
{
}
