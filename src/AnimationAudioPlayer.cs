/*
 * Lets animation events play an AudioEvent on this GameObject's pooled source.
 */
using UnityEngine;

public class AnimationAudioPlayer : MonoBehaviour
{
    public void PlayAudioEvent(AudioEvent e)
    {
        e.Play(AudioManager.GetSource(this.gameObject));
    }
}
