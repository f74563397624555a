/*
 * Button that repeats onClick while held. The first repeat comes after 0.4 s and later ones every
 * 0.07 s; each repeat plays click audio and hold particles. FirstTap fires on press, RepeatTap on
 * each repeat, and RepeatEnd when repeating stops.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class RepeatButton : Button, IPointerDownHandler, IPointerUpHandler
{
  float FirstRepeatTime = 0.4f;
  float RepeatTime = 0.07f;

  public ParticleSystem TapParticles;
  public ParticleSystem HoldParticles;

  public AudioEvent ClickAudio;

  public event Action FirstTap;
  public event Action RepeatTap;
  public event Action RepeatEnd;

  bool isDown;
  float downTime;
  float lastRepeat;
  bool repeating;


  protected override void OnEnable()
  {
    base.OnEnable();
    // Resets so a press interrupted by disabling does not resume repeating.
    repeating = false;
    isDown = false;
  }


  public override void OnPointerDown(PointerEventData eventData)
  {
    base.OnPointerDown(eventData);
    isDown = true;
    // lastRepeat equal to downTime marks that no repeat has happened yet.
    lastRepeat = downTime = Time.time;
    if (TapParticles != null && interactable)
    {
      TapParticles.Play();
    }

    // FirstTap fires even when the button is not interactable.
    if (FirstTap != null) FirstTap();

    if (interactable && ClickAudio != null)
    {
      ClickAudio.Play(AudioManager.GetSource(Gui.Instance.gameObject));
    }

  }

  public override void OnPointerUp(PointerEventData eventData)
  {
    base.OnPointerUp(eventData);
    isDown = false;
  }

  void Update()
  {
    if (isDown && interactable)
    {
      // A press at t=1.0 repeats at 1.4 or later, then around 1.47 and 1.54; repeats are checked
      // once per frame, so intervals can exceed 0.07.
      if ((lastRepeat == downTime && Time.time - lastRepeat >= FirstRepeatTime) ||
          (lastRepeat != downTime && Time.time - lastRepeat >= RepeatTime))
      {
        if (ClickAudio)
        {
          ClickAudio.Play(AudioManager.GetSource(Gui.Instance.gameObject));
        }
        onClick.Invoke();
        lastRepeat = Time.time;
        if (HoldParticles != null && !HoldParticles.isPlaying)
        {
          HoldParticles.Play();
        }

        if (RepeatTap != null) RepeatTap();

        repeating = true;
      }
    }
    else if (repeating)
    {
      // Reached on release or loss of interactable after at least one repeat; stops the hold
      // particles and raises RepeatEnd once.
      repeating = false;
      if (HoldParticles != null && HoldParticles.isPlaying)
      {
        HoldParticles.Stop();
      }

      if (RepeatEnd != null) RepeatEnd();
    }
  }
}
