/*
 * Gets an audio source from the GameObject's AudioSourcePool and adds the pool the first time one
 * is needed.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager
{
    public static AudioSource GetSource(UnityEngine.GameObject go)
    {
        AudioSourcePool pool = go.GetComponent<AudioSourcePool>();
        if (pool == null)
        {
            pool = go.AddComponent<AudioSourcePool>();
        }
        return pool.GetSource();
    }
}
