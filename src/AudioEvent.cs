/*
 * Play picks a clip at random or in round-robin order and sets it on the given AudioSource with
 * loop, mixer group and optional start time. It then plays the clip at once or after Delay and
 * raises OnPlay. The round-robin position is stored on the asset, so every source that plays this
 * asset shares it.
 */
using UnityEngine;

[CreateAssetMenu(fileName="Audio Event")]
public class AudioEvent : ScriptableObject
{
    public AudioClip[] Clips;
    public UnityEngine.Audio.AudioMixerGroup Output;
    public float Delay;
    public bool Loop;
    public AudioClipConfigVariationMode Mode;
    public float SequenceResetTimeout;

    private int next;
    private float lastTime;

    public System.Action OnPlay;

    public void Play(AudioSource source, float time = 0f)
    {
        if (this.Clips.Length == 0)
        {
            return;
        }

        // With a timeout of 2 and 3 seconds since the last play, the round-robin restarts from the
        // first clip.
        if (this.SequenceResetTimeout > 0f && Time.realtimeSinceStartup - this.lastTime > this.SequenceResetTimeout)
        {
            this.next = 0;
        }
        this.lastTime = Time.realtimeSinceStartup;
        
        int index = this.next % this.Clips.Length;
        if (this.Mode == AudioClipConfigVariationMode.Random)
        {
            index = UnityEngine.Random.Range(0, this.Clips.Length);
        }
        else
        {
            this.next++;
        }
        
        source.clip = this.Clips[index];
        source.loop = this.Loop;
        source.outputAudioMixerGroup = this.Output;

        if (time > 0f)
        {
            // The start time is capped at the clip length.
            source.time = Mathf.Min(time, source.clip.length);
        }

        if (this.Delay > 0)
        {
            source.PlayDelayed(this.Delay);
        }
        else
        {
            source.Play();
        }

        if (this.OnPlay != null)
        {
            this.OnPlay();
        }
    }

    public void ResetSequence(int next)
    {
        this.next = next;
    }
}
