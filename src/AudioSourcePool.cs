using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out AudioSources it added to its GameObject, adding one more when all are playing.
/// </summary>
public class AudioSourcePool : MonoBehaviour
{
    List<AudioSource> sources = new List<AudioSource>();

    public AudioSource GetSource()
    {
        foreach (var source in sources)
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }

        var added = gameObject.AddComponent<AudioSource>();
        sources.Add(added);
        return added;
    }
}
