/*
 * Base for UI views that animate showing and hiding through child Timeline directors. Awake
 * indexes those directors by name. Show plays "Intro" if present, and Hide plays "Outro", whose
 * end callback deactivates the object. One director at a time is tracked as current; its end
 * callback runs once, either when it is stopped or when Update sees it no longer playing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class GuiView : MonoBehaviour
{
  public virtual void Start()
  {
  }

  public virtual void Awake()
  {
    for (int i = 0; i < transform.childCount; i++)
    {
      var child = transform.GetChild(i);
      // Only direct children are scanned; a child named "TimelineIntro" is stored under the key
      // "Intro".
      if (child.name.StartsWith("Timeline") && child.GetComponent<PlayableDirector>())
      {
        Timelines[child.name.Substring("Timeline".Length)] = child.GetComponent<PlayableDirector>();
      }
    }
  }

  /// <summary>
  /// True while the outro plays and the object is still active.
  /// </summary>
  public bool Hiding { get; private set; }

  public int ZLayer;
  /// <summary>
  /// Uses activeSelf, so this stays true during an outro.
  /// </summary>
  public bool Visible => gameObject.activeSelf;

  public event Action onHide;
  public event Action onShow;

  public virtual void ShowInstant()
  {
    gameObject.SetActive(true);
    Hiding = false;
  }

  public virtual void Show()
  {
    // A running outro is stopped first, which runs its pending HideInstant; ShowInstant then
    // reactivates the object.
    StopCurrentTimeline();
    ShowInstant();

    if (Timelines.ContainsKey("Intro"))
    {
      Play("Intro");
    }

    if (onShow != null) onShow();
  }

  public virtual void Hide()
  {
    if (Timelines.ContainsKey("Outro"))
    {
      Hiding = true;
      Play("Outro", HideInstant);
    }
    else
    {
      HideInstant();
    }

    // onHide fires as hiding starts, before any outro finishes.
    if (onHide != null) onHide();
  }

  public virtual void HideInstant()
  {
    gameObject.SetActive(false);
    Hiding = false;
  }

  /// <summary>
  /// Stopping runs the pending end callback, so a replaced timeline still completes its end action.
  /// </summary>
  public void StopCurrentTimeline()
  {
    if (lastTimeline != null)
    {
      lastTimeline.Stop();
      lastTimeline = null;
      if (onTimelineEnd != null) onTimelineEnd();
      onTimelineEnd = null;
    }
  }

  public bool IsPlaying => lastTimeline != null && lastTimeline.state == PlayState.Playing;

  /// <summary>
  /// On an unknown name, TryGetValue leaves lastTimeline null, so afterwards no timeline is
  /// current; the error is logged only in play mode.
  /// </summary>
  public void Play(string timeline, Action onTimelineEnd = null)
  {
    StopCurrentTimeline();

    if (Timelines == null || !Timelines.TryGetValue(timeline, out lastTimeline))
    {
      if (Application.isPlaying)
      {
        Debug.LogError($"Trying to play timeline {timeline} in {this.name}");
      }

      return;
    }

    this.onTimelineEnd = onTimelineEnd;
    lastTimeline.Stop();
    lastTimeline.Play();
  }

  /// <summary>
  /// Leaves the current timeline and its callback alone, so this can play alongside it.
  /// </summary>
  public void PlaySingle(string timelineName)
  {
    if (Timelines == null || !Timelines.TryGetValue(timelineName, out var timeline))
    {
      if (Application.isPlaying)
      {
        Debug.LogError($"Trying to play timeline {timelineName} in {this.name}");
      }

      return;
    }
    timeline.Stop();
    timeline.Play();
  }

  public void Sample(string timelineName, float t)
  {
    if (Timelines == null || !Timelines.TryGetValue(timelineName, out var timeline))
    {
      if (Application.isPlaying)
      {
        Debug.LogError($"Trying to sample timeline {timelineName} in {this.name}");
      }

      return;
    }
    // t is a fraction of the duration: 0.5 on a 2-second timeline evaluates at 1 s.
    timeline.time = t * timeline.duration;

    timeline.Evaluate();
  }

  protected virtual void Update()
  {
    // Polled every frame; clearing the callback makes it run once, while lastTimeline stays set.
    if (lastTimeline != null && lastTimeline.state != PlayState.Playing && onTimelineEnd != null)
    {
      onTimelineEnd();
      onTimelineEnd = null;
    }
  }

  Dictionary<string, PlayableDirector> Timelines = new Dictionary<string, PlayableDirector>();

  PlayableDirector lastTimeline;

  Action onTimelineEnd;
}
