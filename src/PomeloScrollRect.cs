/*
 * ScrollRect that tracks dragging and, when Snap is set, glides horizontally after a drag so the
 * content child nearest this rect's pivot on x lines up with it. A new drag cancels any running
 * glide. IsStatic reports neither dragging nor inertial movement.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PomeloScrollRect : ScrollRect
{
  public bool Snap;
  public float SnapVelocityThreshold = 1f;
  public float SnapTime = 1f;
  public bool IsDragging { get; private set; }
  public bool IsStatic => !IsDragging && velocity == Vector2.zero;

  public override void OnBeginDrag(PointerEventData data)
  {
    base.OnBeginDrag(data);
    IsDragging = true;
    // Grabbing the content cancels a running snap.
    if (snapCoroutine != null)
    {
      StopCoroutine(snapCoroutine);
      snapCoroutine = null;
    }
  }

  public override void OnEndDrag(PointerEventData data)
  {
    base.OnEndDrag(data);
    IsDragging = false;

    if (Snap)
    {
      // Only one snap coroutine runs at a time.
      if (snapCoroutine != null)
      {
        StopCoroutine(snapCoroutine);
      }
      StartCoroutine(snapCoroutine = SnapCoroutine());
    }
  }

  IEnumerator snapCoroutine;

  IEnumerator SnapCoroutine()
  {
    // A fling either way is waited out until it slows under the threshold.
    while (Mathf.Abs(velocity.x) > SnapVelocityThreshold)
    {
      yield return null;
    }

    // The target is chosen only after the fling has slowed.
    float target = TargetNormalizedPosition();

    float vel = 0f;
    // Zeroing inertia keeps the ScrollRect from fighting the damped motion.
    StopMovement();

    float startTime = Time.time;
    while (Time.time - startTime < SnapTime)
    {
      // Damps toward the target for SnapTime seconds at up to 100 normalized units per second,
      // then sets the target exactly.
      horizontalNormalizedPosition =
        Mathf.SmoothDamp(horizontalNormalizedPosition, target, ref vel, SnapTime, 100f);
      yield return null;
    }

    horizontalNormalizedPosition = target;
  }

  float TargetNormalizedPosition()
  {
    float min = float.MaxValue;
    float normalizedPosition = 0f;
    for (int i = 0; i < content.childCount; i++)
    {
      var child = content.GetChild(i);
      // The child's x in this rect's local space, which is its distance from the pivot.
      var absDist = Mathf.Abs(transform.InverseTransformPoint(child.transform.position).x);
      if (absDist < min)
      {
        min = absDist;
        // Shifts by the child's offset over the content width: at position 0.3, a child 200 units
        // right in 2000-wide content gives 0.4. With no children the result is 0.
        normalizedPosition = horizontalNormalizedPosition +
                             transform.InverseTransformPoint(child.transform.position).x / content.sizeDelta.x;
      }
    }

    return normalizedPosition;
  }
}
