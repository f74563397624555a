/*
 * Turns UI pointer events over the world into camera and world actions. A list of active pointers
 * decides the meaning: with one, drag events go to the WorldInputHandler as a drag; with two, the
 * moving pointer's change in separation goes as a pinch. Adding or removing a pointer ends the
 * one-finger drag and, when one pointer is left, starts it again from that pointer's stored
 * position. Clicks that stayed near their start raycast through the world camera and are
 * dispatched by layer to the world, buildings or UFOs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class WorldInput : GuiView, IPointerClickHandler, IDragHandler, IScrollHandler, IBeginDragHandler, IEndDragHandler
{
    struct Pointer
    {
        public int Id;
        public Vector2 StartPosition;
        public Vector2 Position;
    }

    /// <summary>
    /// Kept in drag-begin order; cleared on enable and on pause so stale pointers do not linger.
    /// </summary>
    private List<Pointer> pointers = new List<Pointer>();

    /// <summary>
    /// Hits beyond ten per raycast are dropped.
    /// </summary>
    private RaycastHit[] Hits = new RaycastHit[10];

    private void OnEnable()
    {
        pointers.Clear();
    }

    private void OnApplicationPause(bool paused)
    {
        pointers.Clear();
    }

    public void OnBeginDrag( PointerEventData eventData )
    {
        // A second finger arriving ends the single-finger drag first. With three or more pointers
        // OnDrag does nothing.
        if ( pointers.Count == 1 )
        {
            Game.Instance.WorldInputHandler.DragEnded( pointers[ 0 ].Position );
        }

        pointers.Add( new Pointer { Id = eventData.pointerId, StartPosition = eventData.position, Position = eventData.position } );

        if ( pointers.Count == 1 )
        {
            Game.Instance.WorldInputHandler.DragBegan( pointers[ 0 ].Position );
        }
    }

    public void OnDrag( PointerEventData eventData )
    {
        if ( pointers.Count == 1 )
        {
            Game.Instance.WorldInputHandler.Drag( eventData.position );

            // Pointer is a struct, so the copy is edited and written back.
            var p = pointers[ 0 ];
            p.Position = eventData.position;
            pointers[ 0 ] = p;
        }
        else if ( pointers.Count == 2)
        {
            for(int i = 0; i < pointers.Count; i++)
            {
                if(pointers[i].Id == eventData.pointerId)
                {
                    var p = pointers[ i ];
                    var other = pointers[ 1 - i ];

                    // Example: fingers 100 px apart, one moves 10 px away: delta is 10, which the
                    // camera turns into a Distance change of -3.
                    var delta = Vector3.Distance( p.Position + eventData.delta, other.Position ) - Vector3.Distance( p.Position, other.Position );

                    Game.Instance.WorldInputHandler.Pinch( delta );

                    p.Position += eventData.delta;
                    pointers[ i ] = p;
                    break;
                }
            }
        }
    }

    public void OnEndDrag( PointerEventData eventData )
    {
        // Ends the drag before removal; going from two pointers to one restarts it below at the
        // remaining pointer.
        if ( pointers.Count == 1 )
        {
            Game.Instance.WorldInputHandler.DragEnded( pointers[ 0 ].Position );
        }

        for ( var i = 0; i < pointers.Count; i++ )
        {
            if ( pointers[ i ].Id == eventData.pointerId )
            {
                pointers.RemoveAt( i );
                break;
            }
        }

        if ( pointers.Count == 1 )
        {
            Game.Instance.WorldInputHandler.DragBegan( pointers[ 0 ].Position );
        }
    }

    public void OnPointerClick( PointerEventData eventData )
    {
	    if ( !Game.Instance.Ready )
		    return;

        if ( !eventData.eligibleForClick )
			return;

		// Rejects a tap whose pointer moved over a twentieth of the screen width (integer
		// division: 1080 gives 54 px); pointers not in the list skip this check.
		for(int i = 0; i < pointers.Count; i++)
		{
            if(eventData.pointerId == pointers[i].Id)
            {
                if ( Vector2.Distance( eventData.position, pointers[ i ].StartPosition ) > Screen.width / 20 )
				{
					return;
				}
			}
		}

		Ray ray = Game.Instance.WorldCamera.Camera.ScreenPointToRay( eventData.position );

        // Every hit within 1000 units is handled, so objects lined up along the ray all respond.
        int count = Physics.RaycastNonAlloc(ray.origin, ray.direction, Hits, 1000);
        
        for (int i = 0; i < count; i++)
        {
            RaycastHit hitInfo = Hits[i];
            int layer = hitInfo.collider.gameObject.layer;
            if (layer == Layer.World)
            {
                Game.Instance.World.Tap( hitInfo.point );
            }
            else if ( layer == Layer.Building )
            {
                var buildingBehaviour = hitInfo.collider.GetComponentInParent<BuildingBehaviour>();

                // Only logged; the site lookup below still runs.
                if ( buildingBehaviour == null )
                {
                    Debug.LogError( "Building game object without BuildingBehaviour. Name " + hitInfo.collider.name );
                }

                var site = hitInfo.collider.GetComponentInParent<BuildingSite>();

                if ( site )
                {
                    site.PlayTap();
                }

                if ( buildingBehaviour )
                {
                    buildingBehaviour.TapBuilding();

                    buildingBehaviour.Building.Tap();

                    Gui.Views.BuildingStats.GetBuildingHud( buildingBehaviour.Building ).Tap();
                }
            }
            else if(layer == Layer.Ovni)
            {
                var ufo = hitInfo.collider.GetComponent<Ufo>();

                if(ufo == null)
                {
                    Debug.LogError( "GameObject on Ovni layer without Ovni component" );
                }
                else
                {
                    ufo.Hit();
                }
            }
        }
    }

    public void OnScroll( PointerEventData eventData )
	{
		// The camera uses only the vertical component.
		Game.Instance.WorldInputHandler.ScrollWheel( eventData.scrollDelta );
	}
}
