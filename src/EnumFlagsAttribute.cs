/*
 * Attribute with no data or behavior of its own, marking fields through Unity's PropertyAttribute
 * base.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute {
	public EnumFlagsAttribute() {
	}
}
