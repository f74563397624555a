/*
 * A world entry that has only a name and the localization keys inherited from ResourceType.
 */
using System;
using UnityEngine;

[Serializable]
public class World : ResourceType
{
}
