/*
 * Orbits a camera around a centre using a two-angle offset held by a ScrollHelper and a zoom
 * value, Distance, and can hand the view over to another camera and then blend back from it. Drag
 * callbacks scale screen positions by a zoom-dependent speed before passing them to Scroll, while
 * wheel and pinch deltas shift Distance within its range. Each frame Update advances Scroll, then
 * either copies CustomFollow's pose and field of view or rebuilds the orbit pose, field of view
 * and audio listener position from Scroll.Offset and DistanceAlpha. TransitionFromCustom only
 * queues a blend; Update starts it once CustomFollow is null, and while it runs Update returns
 * early and drag and zoom are off.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

public class WorldCamera : MonoBehaviour, WorldInputHandler
{
	public ScrollHelper Scroll;
	public Camera Camera;
	public Camera SpaceCamera;
	public Transform AudioListener;
	public AnimationCurve TransitionCurve;

    public Camera CustomFollow;
    private Camera customFollowFrom;

    private bool transitionNext;
    private float transitionTime;

	public bool Transitioning { get; private set; }

	public float MaxDistance = 140;
	public float MinDistance = 70;
	public float Distance = 124;

	public float FarFov = 60;
	public float CloseFov = 30;

	public Vector2 DragSpeed = new Vector2( 0.3f, -0.3f );
	public Vector2 MinDragSpeed = new Vector2( 0.3f, -0.3f );
	public Vector2 WheelSpeed = new Vector2( 2, -1 );
	public float PinchSpeed = -0.3f;

	public float AudioListenerZoom = 50;

	public bool EnableDrag = true;
	public bool EnableZoom = true;

	/// <summary>
	/// 0 at MinDistance and 1 at MaxDistance; with the defaults 70 and 140 and Distance 124, (124 -
	/// 70) / 70 gives about 0.77. Zoom clamps Distance, so values reached through it stay in 0..1.
	/// </summary>
	public float DistanceAlpha
	{
		get
		{
			return (Distance - MinDistance) / (MaxDistance - MinDistance);
		}
	}

	/// <summary>
	/// Blends from MinDragSpeed when fully zoomed in to DragSpeed when fully out; with the equal
	/// defaults the speed does not change with zoom, and the negative y flips vertical drag.
	/// </summary>
	private Vector2 ZoomDragSpeed
	{
		get
		{
			return Vector2.Lerp( MinDragSpeed, DragSpeed, DistanceAlpha );
		}
	}

	private Vector3 m_StartPos;
	private float m_StartDistance;

	public PlayableDirector TimelineEarthToMoon;
	public PlayableDirector TimelineMoonToEarth;

	public void DragBegan( Vector3 position )
	{
		if ( EnableDrag )
		{
			Scroll.OnDragBegan( Vector2.Scale( position, ZoomDragSpeed ) );
		}
	}

	public void Drag( Vector3 position )
	{
        if (EnableDrag)
        {
            Scroll.OnDragMove(this, Vector2.Scale(position, ZoomDragSpeed));
        }
	}

	public void DragEnded( Vector3 position )
	{
		if ( EnableDrag )
		{
			Scroll.OnDragEnded( this, Vector2.Scale( position, ZoomDragSpeed ) );
		}
	}

	public void ScrollWheel( Vector2 delta )
	{
		Zoom( delta.y * WheelSpeed.y );
	}

	public void Pinch( float delta )
	{
		Zoom( delta * PinchSpeed );
	}

	/// <summary>
	/// Example: Distance 124 and a pinch delta of 10 give 10 * -0.3 = -3, so Distance becomes 121;
	/// the clamp holds it inside MinDistance..MaxDistance.
	/// </summary>
	public void Zoom( float delta )
	{
		if ( !EnableZoom )
		{
			return;
		}

		Distance += delta;
		Distance = Mathf.Clamp( Distance, MinDistance, MaxDistance );
	}

	// Use this for initialization
	void Start()
	{
		// Captured once so ResetPosition can jump back to the starting view.
		m_StartPos = Scroll.Offset;
		m_StartDistance = Distance;
	}

	// Update is called once per frame
	void Update()
	{
        // A queued blend waits until CustomFollow is cleared; the frame that starts it skips the
        // normal update. If no source camera was given, the flag is simply dropped.
        if (transitionNext && CustomFollow == null)
        {
            if(customFollowFrom != null)
            {
                StartCoroutine(TransitionFromCustomEnumerator(customFollowFrom, transitionTime));
            }

            transitionNext = false;
            return;
        }

		// While the blend coroutine runs it owns the camera, so Scroll is not advanced either.
		if ( Transitioning )
		{
			return;
		}

		Scroll.Update();

        if (CustomFollow != null)
        {
            Camera.transform.position = CustomFollow.transform.position;
            Camera.transform.rotation = CustomFollow.transform.rotation;
            Camera.fieldOfView = CustomFollow.fieldOfView;
        }
        else
        {
            float zoomInOffset = Game.Instance.World != null ? Game.Instance.World.ZoomInOffset : 0;
            float zoomOutOffset = Game.Instance.World != null ? Game.Instance.World.ZoomOutOffset : 0;

            // Yaw about up by Offset.x, then pitch about right by Offset.y.
            Camera.transform.localRotation = Quaternion.AngleAxis(Scroll.Offset.x, Vector3.up) * Quaternion.AngleAxis(Scroll.Offset.y, Vector3.right);

            // The camera always sits MaxDistance from the centre; zoom shows only as field of view
            // and a vertical shift lerped between the World's zoom-in and zoom-out offsets (0 when
            // there is no World). At alpha 0.77 the field of view is lerp(60, 30, 0.23), about 53.
            Camera.transform.localPosition = Quaternion.AngleAxis(Scroll.Offset.x, Vector3.up) * Quaternion.AngleAxis(Scroll.Offset.y, Vector3.right) * (Vector3.back * MaxDistance) + Vector3.up * Mathf.Lerp(zoomInOffset, zoomOutOffset, DistanceAlpha);
            Camera.fieldOfView = Mathf.Lerp(FarFov, CloseFov, 1 - DistanceAlpha);

            // The listener moves forward up to AudioListenerZoom as the camera zooms in, and sits
            // at the camera when fully out.
            AudioListener.transform.localPosition = Vector3.forward * Mathf.Lerp(0, AudioListenerZoom, 1 - DistanceAlpha);
        }
	}

	public void LookAt( Vector3 point, float time )
	{
		StartCoroutine( LookAtCoroutine( point, time ) );
	}

	IEnumerator LookAtCoroutine( Vector3 point, float time )
	{
		// Yaw is the signed angle from back to the point's horizontal projection; pitch is the
		// angle from that projection up or down to the point.
		Vector2 targetOffset = new Vector2( Vector3.SignedAngle( Vector3.back, new Vector3( point.x, 0, point.z ), Vector3.up ),
			Vector3.SignedAngle( new Vector3( point.x, 0, point.z ), point, new Vector3( -point.z, 0, point.x ) ) );

		Vector3 startOffset = Scroll.Offset;

		// These loops move the target yaw by whole turns to the copy nearest the start. Example:
		// start 350, target -170: -170 is 520 away and 190 is 160 away, so 190 is used; 550 would
		// be 200 away, so it stops.
		while ( targetOffset.x < startOffset.x )
		{
			var d1 = Mathf.Abs( targetOffset.x - startOffset.x );
			var d2 = Mathf.Abs( targetOffset.x + 360 - startOffset.x );

			if ( d2 > d1 ) break;

			targetOffset.x += 360;
		}

		while ( targetOffset.x > startOffset.x )
		{
			var d1 = Mathf.Abs( targetOffset.x - startOffset.x );
			var d2 = Mathf.Abs( targetOffset.x - 360 - startOffset.x );

			if ( d2 > d1 ) break;

			targetOffset.x -= 360;
		}

		// Real time is used, so the turn runs even with a time scale of zero; a time of zero or
		// less skips straight to the target.
		var startTime = Time.realtimeSinceStartup;

		while ( Time.realtimeSinceStartup - startTime < time )
		{
			var t = (Time.realtimeSinceStartup - startTime) / time;
			t = Tween.CubicEaseInOut( t, 0, 1, 1 );

			Scroll.Offset = Vector2.Lerp( startOffset, targetOffset, t );

			yield return null;
		}

		Scroll.Offset = targetOffset;
	}

	public void ResetPosition()
	{
		// Instant, with no animation.
		Scroll.Offset = m_StartPos;
		Distance = m_StartDistance;
	}

    public void TransitionFromCustom(Camera custom, float duration = .3f)
    {
        // Only records the request; Update starts the blend.
        transitionNext = true;
        customFollowFrom = custom;
        transitionTime = duration;
    }

    IEnumerator TransitionFromCustomEnumerator(Camera custom, float duration = .3f)
    {
        EnableDrag = false;
        EnableZoom = false;
        Transitioning = true;

        // Captured once; the target side below is recomputed every frame.
        Vector3 originPosition = custom.transform.position;
        Quaternion originRotation = custom.transform.rotation;
        float originFOV = custom.fieldOfView;
        float zoomInOffset;
        float zoomOutOffset;

        var time = 0f;
        while (time < duration)
        {
            zoomInOffset = Game.Instance.World != null ? Game.Instance.World.ZoomInOffset : 0;
            zoomOutOffset = Game.Instance.World != null ? Game.Instance.World.ZoomOutOffset : 0;

            Quaternion targetRotation = Quaternion.AngleAxis(Scroll.Offset.x, Vector3.up) * Quaternion.AngleAxis(Scroll.Offset.y, Vector3.right);
            Vector3 targetPosition = Quaternion.AngleAxis(Scroll.Offset.x, Vector3.up) * Quaternion.AngleAxis(Scroll.Offset.y, Vector3.right) * (Vector3.back * MaxDistance) + Vector3.up * Mathf.Lerp(zoomInOffset, zoomOutOffset, DistanceAlpha);
            float targetFOV = Mathf.Lerp(FarFov, CloseFov, 1 - DistanceAlpha);
            Vector3 targetListenerPosition = Vector3.forward * Mathf.Lerp(0, AudioListenerZoom, 1 - DistanceAlpha);

            // TransitionCurve maps elapsed fraction to blend weight; elapsed time uses scaled
            // Time.deltaTime, unlike LookAt.
            var t = TransitionCurve.Evaluate(time / duration);

            Camera.transform.localPosition = Vector3.Lerp(originPosition, targetPosition, t);
            Camera.transform.localRotation = Quaternion.Lerp(originRotation, targetRotation, t);
            Camera.fieldOfView = Mathf.Lerp(originFOV, targetFOV, t);

            time += Time.deltaTime;

            yield return null;
        }

        // The loop stops short of weight 1, so the final pose is set exactly here, along with the
        // listener, which the loop left untouched.
        zoomInOffset = Game.Instance.World != null ? Game.Instance.World.ZoomInOffset : 0;
        zoomOutOffset = Game.Instance.World != null ? Game.Instance.World.ZoomOutOffset : 0;
        Camera.transform.localRotation = Quaternion.AngleAxis(Scroll.Offset.x, Vector3.up) * Quaternion.AngleAxis(Scroll.Offset.y, Vector3.right);

        Camera.transform.localPosition = Quaternion.AngleAxis(Scroll.Offset.x, Vector3.up) * Quaternion.AngleAxis(Scroll.Offset.y, Vector3.right) * (Vector3.back * MaxDistance) + Vector3.up * Mathf.Lerp(zoomInOffset, zoomOutOffset, DistanceAlpha);
        Camera.fieldOfView = Mathf.Lerp(FarFov, CloseFov, 1 - DistanceAlpha);

        AudioListener.transform.localPosition = Vector3.forward * Mathf.Lerp(0, AudioListenerZoom, 1 - DistanceAlpha);

        // Restored to true regardless of their values before the blend.
        EnableDrag = true;
        EnableZoom = true;
        Transitioning = false;
    }
}
