/*
 * Holds pairs of animation clips set in the inspector and exposes them as original-to-override
 * pairs, the list shape AnimatorOverrideController.ApplyOverrides accepts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationOverride : MonoBehaviour
{
    public Override[] Overrides;

    public IList<KeyValuePair<AnimationClip, AnimationClip>> OverridesDictionary
    {
        get
        {
            // A new list is built on every read, so edits to Overrides show at once, and entries
            // keep array order.
            List<KeyValuePair<AnimationClip, AnimationClip>> overridesList = new List<KeyValuePair<AnimationClip, AnimationClip>>(this.Overrides.Length);
            for (int i = 0; i < this.Overrides.Length; i++)
            {
                overridesList.Add(new KeyValuePair<AnimationClip, AnimationClip>(Overrides[i].Clip, this.Overrides[i].ClipOverride));
            }
            return overridesList;
        }
    }

    [System.Serializable]
    public class Override
    {
        public AnimationClip Clip;
        public AnimationClip ClipOverride;
    }
}
