// Stand-in for a Unity Timeline activation track (Unity, not available here), placed by the host's scenes.
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// What a timeline's activation track does: its object is active while the timeline plays, and
/// active or not after it ends.
/// </summary>
public class ActivationTrack : MonoBehaviour
{
    public PlayableDirector Director;
    public GameObject Target;
    public bool ActiveAfter;

    bool playing;

    void Update()
    {
        if (Director.state == PlayState.Playing)
            Target.SetActive(true);
        else if (playing)
            Target.SetActive(ActiveAfter);
        playing = Director.state == PlayState.Playing;
    }
}
