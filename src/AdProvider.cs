using System.Collections;

/// <summary>
/// Base of the ad back-ends. The defaults offer no video and do nothing.
/// </summary>
public class AdProvider
{
    public virtual bool VRAvailable => false;
    public virtual bool GotReward => false;

    public virtual void Start() { }
    public virtual void OnEnable() { }
    public virtual void OnDisable() { }
    public virtual void OnPause() { }
    public virtual void OnResume() { }

    public virtual IEnumerator ShowVideo()
    {
        yield break;
    }
}
