using System;

using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class ParticleSystemControlClip : PlayableAsset, UnityEngine.Timeline.ITimelineClipAsset
{
    public ParticleSystemControlPlayable template = new ParticleSystemControlPlayable();

    public ParticleSystem ParticleSystem { get; set; }

    public UnityEngine.Timeline.ClipCaps clipCaps
    {
        get { return UnityEngine.Timeline.ClipCaps.Blending; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
    {
        var playable = ScriptPlayable<ParticleSystemControlPlayable>.Create(graph, template);
        playable.GetBehaviour().particleSystem = ParticleSystem;
        return playable;
    }
}

[Serializable]
public class ParticleSystemControlMixer : PlayableBehaviour { }

[Serializable]
public class ParticleSystemControlPlayable : PlayableBehaviour
{
    public bool emit = false;

    public ParticleSystem particleSystem { get; set; }
    
    public override void OnGraphStart(Playable playable)
    {
        if (particleSystem == null)
        {
            return;
        }

        // this check prevents execution in Edit mode. If you want to
        // allow Edit mode execution, you may have to deal with the side effects
        if (Application.isPlaying)
        {
            // Stopping at graph start makes the clip decide when the system plays instead of its
            // own play-on-awake.
            particleSystem.Stop();
        }
    }

    public override void ProcessFrame(Playable playable, FrameData info, System.Object playerData)
    {
        if (particleSystem == null)
        {
            return;
        }

        // Continue only if the particle system is active
        if (!particleSystem.gameObject.activeInHierarchy)
            return;

        float frameTime = (float)playable.GetTime();

        if (Application.isPlaying)
        {
            // Play particle system if neccessary
            if (!particleSystem.isPlaying)
            {
                particleSystem.Play();
            }
            else
            {
                if (emit)
                {
                    // While already playing, each frame emits as many particles as the constant
                    // count of the first burst, so the system needs at least one burst.
                    particleSystem.Emit((int)particleSystem.emission.GetBurst(0).count.constant);
                }
            }
            return;
        }
        else
        {
            // Particle systems doesn't start at 0 after the playable evaluated over 0
            // so we force the particle system to evaluate at 0
            if (frameTime > particleSystem.time)
            {
                // Only the gap since the system's current time is simulated, moving it forward to
                // the clip time.
                particleSystem.Simulate(frameTime - particleSystem.time, true);
            }

            // Particle systems doesn't evaluate 0 while they are playing after evaluating over 0
            // so we stop and simulate at 0
            else
                particleSystem.Simulate(frameTime, true, true);
        }
    }
}
