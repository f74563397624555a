using UnityEngine;

/// <summary>
/// Base of the building and generic resource roots: the world narrows the range of their audio
/// sources and later restores it.
/// </summary>
public class AudioRangeBehaviour : MonoBehaviour
{
    public AudioSource[] AudioSources;

    private Vector2[] defaultRanges;

    public void ResetAudioSourceRange()
    {
        // Nothing was changed yet, so the sources still have their defaults.
        if (defaultRanges == null)
        {
            return;
        }

        for (int i = 0; i < AudioSources.Length; i++)
        {
            AudioSources[i].minDistance = defaultRanges[i].x;
            AudioSources[i].maxDistance = defaultRanges[i].y;
        }
    }

    public void SetAudioSourceRange(float min, float max)
    {
        // The defaults are recorded before the first change.
        if (defaultRanges == null)
        {
            defaultRanges = new Vector2[AudioSources.Length];
            for (int i = 0; i < AudioSources.Length; i++)
            {
                defaultRanges[i] = new Vector2(AudioSources[i].minDistance, AudioSources[i].maxDistance);
            }
        }

        for (int i = 0; i < AudioSources.Length; i++)
        {
            AudioSources[i].minDistance = min;
            AudioSources[i].maxDistance = max;
        }
    }
}
