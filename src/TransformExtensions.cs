using UnityEngine;

/// <summary>
/// Extension methods for transform.
/// </summary>
public static class TransformExtensions {
	/// <summary>
	/// Finds the recursive. A recursive version of Find, also considering inactive objects.
	/// </summary>
	/// <returns>The recursive.</returns>
	/// <param name="t">Transform.</param>
	/// <param name="name">Name.</param>
	public static Transform FindRecursive(this Transform t, string name) {
		if (t == null) {
			return null;
		}

		// Depth-first, checking the node before its children, including inactive ones. The first
		// match wins.
		if (t.name == name) {
			return t;
		}
		
		for (int i = 0; i < t.childCount; i++) {
			Transform r = FindRecursive(t.GetChild(i), name);
			if (r) {
				return r;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Destroys all child objects.
	/// </summary>
	/// <param name="t">A transform.</param>
	public static void DestroyChildren(this Transform t) {
		if (t == null)
			return;
		
		// DestroyImmediate drops the child at once, so childCount shrinks. A deferred Destroy
		// would loop forever.
		while (t.childCount > 0) {
			Object.DestroyImmediate (t.GetChild (0).gameObject);
		}
	}

	/// <summary>
	/// Applies to the whole subtree.
	/// </summary>
	public static void ChangeLayer(this Transform t, int layer) {
		t.gameObject.layer = layer;
		for (int i = 0; i < t.childCount; i++) {
			ChangeLayer(t.GetChild(i), layer);
		}
	}

    public static bool HasParam(this Animator animator, string param) {
        // An inactive animator reports false even if the parameter exists.
        if (!animator.gameObject.activeInHierarchy) {
            return false;
        }
        
        for (int i = 0; i < animator.parameterCount; i++) {
            if (animator.GetParameter(i).name == param) {
                return true;
            }
        }

        return false;
    }
}
