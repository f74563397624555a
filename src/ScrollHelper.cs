using System;
using UnityEngine;

/// <summary>
/// Offset moved by dragging, gliding on after release and slowing down. Setting TargetOffset
/// glides Offset to it; the next drag cancels the glide.
/// </summary>
[Serializable]
public class ScrollHelper
{
    public Vector2 Offset;
    public float MinY = -80;
    public float MaxY = 80;
    // Share of the inertia lost per second, and speed of the glide to the target.
    public float Damping = 4;
    public float TargetSpeed = 3;

    bool dragging;
    bool hasTarget;
    Vector2 target;
    Vector2 lastPosition;
    Vector2 lastOffset;
    Vector2 velocity;

    public Vector2 TargetOffset
    {
        get { return target; }
        set
        {
            target = value;
            hasTarget = true;
            velocity = Vector2.zero;
        }
    }

    public void OnDragBegan(Vector2 position)
    {
        dragging = true;
        hasTarget = false;
        lastPosition = position;
        lastOffset = Offset;
        velocity = Vector2.zero;
    }

    public void OnDragMove(MonoBehaviour owner, Vector2 position)
    {
        Offset = Offset + position - lastPosition;
        Offset.y = Mathf.Clamp(Offset.y, MinY, MaxY);
        lastPosition = position;
    }

    public void OnDragEnded(MonoBehaviour owner, Vector2 position)
    {
        OnDragMove(owner, position);
        dragging = false;
    }

    public void Update()
    {
        float dt = Time.deltaTime;
        if (dt <= 0)
        {
            return;
        }

        if (dragging)
        {
            // The speed of the last frame of the drag is what carries on after release.
            velocity = (Offset - lastOffset) * (1 / dt);
            lastOffset = Offset;
        }
        else if (hasTarget)
        {
            // Turns the shorter way round, e.g. from 350 to 10 degrees through 360.
            while (Offset.x - target.x > 180) Offset.x -= 360;
            while (target.x - Offset.x > 180) Offset.x += 360;

            Offset = Vector2.Lerp(Offset, target, Mathf.Clamp01(TargetSpeed * dt));
            if (Vector2.Distance(Offset, target) < 0.01f)
            {
                Offset = target;
                hasTarget = false;
            }
        }
        else
        {
            velocity = velocity * Mathf.Clamp01(1 - Damping * dt);
            Offset = Offset + velocity * dt;
            Offset.y = Mathf.Clamp(Offset.y, MinY, MaxY);
        }
    }
}
