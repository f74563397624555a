using UnityEngine.Playables;

/// <summary>
/// Root of a generic resource scene, such as the Mars portal.
/// </summary>
public class GenericStateBehaviour : AudioRangeBehaviour
{
    public PlayableDirector ActivateTimeline;

    /// <summary>
    /// Called by the create view once the resource is bought.
    /// </summary>
    public void Activate()
    {
        if (ActivateTimeline != null)
        {
            ActivateTimeline.Play();
        }
    }
}
