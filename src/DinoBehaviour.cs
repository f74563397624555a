/*
 * Drives one dino across the surface of a spherical world. Activate places and dresses it.
 * StartMoving runs the Move coroutine, which keeps picking a random heading, walks until it is
 * blocked, tapped or ten seconds pass, turns to face targetRotation, then idles. UpdatePosition
 * holds the dino at the cell's radius and computes the upright rotation that Rotate eases toward.
 * UpdateClothes hides every clothing variant and moves the Animator reference to one variant
 * picked by age and world.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DinoBehaviour : MonoBehaviour
{
	public Dino Dino;
	public DinoWear[] Clothes; // ie. food, medieval, future
	public Animator Animator;
	public ParticleSystem TapParticles;
	public AudioSource UnlockAudio;

	public Vector3 CameraOffset = Vector3.up * 2f;

	public float Speed = 1f;
	public float AngleSpeed = 40f;
	public float MinIdleTime = 1f;
	public float MaxIdleTime = 10f;
	public float TapTimeout = 0.5f;
	public float TimeoutChance = 0.1f;

	[Header("Behaviour")]
	public bool flying;
	public float flyingHeight;
    public SphereGrid.TerrainType walkableTerrain
    {
        get { return Dino.walkableTerrain; }
    }

	// INTERNAL
	public Vector3 SpherePosition; 
	private Quaternion targetRotation;
	private float lastTap;
	/// <summary>
	/// Kept so StopMoving can halt the running walk loop; it is null when no walk runs.
	/// </summary>
	private IEnumerator moveCoroutine;
	/// <summary>
	/// The grid cell this dino marks as occupied. It is released before the next cell is claimed.
	/// </summary>
	private SphereGrid.Cell cell;
	/// <summary>
	/// Records that the dino should move, so OnEnable can restart the walk after Unity stops
	/// coroutines on deactivation.
	/// </summary>
	private bool moving;

	public WorldBehaviour world;
	/// <summary>
	/// Current smoothed distance from the sphere centre; starts at 0 and eases toward the target in
	/// UpdatePosition.
	/// </summary>
	private float radius;

	public void Activate(WorldBehaviour world)
	{
		this.world = world;

		gameObject.SetActive(true);

 		// Uses the offset to the position turned one degree about x as the heading hint, then
 		// applies the rotation at once instead of easing toward it.
 		UpdatePosition(Quaternion.AngleAxis(-1, Vector3.right) * SpherePosition - SpherePosition);
		transform.localRotation = targetRotation;

		UpdateClothes();
	}

	public void StartMoving()
	{
		// Stops any running walk first, so two Move coroutines never run together.
		StopMoving();

		moving = true;

		// StartCoroutine cannot run on an inactive object, so here only the flag is set and
		// OnEnable starts the walk later.
		if(gameObject.activeInHierarchy)
			StartCoroutine(moveCoroutine = Move());
	}

	public void StopMoving()
	{
		moving = false;

		if(moveCoroutine != null)
		{
			StopCoroutine(moveCoroutine);
			moveCoroutine = null;
		}
	}

	private void OnEnable()
	{
		if(moving)
			StartMoving();
	}

	private IEnumerator Move()
	{
		while(true)
		{
			// Random heading in the local frame; the integer Random.Range gives whole degrees 0 to
			// 359.
			Vector3 direction = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up) * Vector3.forward;

			float startTime = Time.time;

			bool walking = false;

			// A walk lasts at most ten seconds and ends as soon as the last tap is within
			// TapTimeout.
			while(Time.time - startTime < 10f &&
				Time.time - lastTap > TapTimeout)
			{
				// Tilts the heading from the y axis onto the surface normal at the current
				// position, keeping it tangent to the sphere.
				Vector3 forward = Quaternion.FromToRotation(Vector3.up, SpherePosition.normalized) * direction;

				SphereGrid.Cell forwardCell = world.Grid.GetCell(transform.position + forward * 1.5f);

				// Blocked terrain stops every dino. Walkers also stop on terrain outside their
				// flags or on a cell held by another object; flyers ignore both.
				if(forwardCell.terrain == SphereGrid.TerrainType.Blocked || 
                    (!flying && (!SphereGrid.HasTerrain(walkableTerrain, forwardCell.terrain) ||
                        (forwardCell.Occupant != null && forwardCell.Occupant != gameObject))))
				{
                    // Recomputes the target rotation from the blocking cell's direction, with the
                    // sign set by whether the cell is occupied, then ends this walk in both cases.
                    if(forwardCell.Occupant != null)
						UpdatePosition(world.Grid.GetDirection(forwardCell) - SpherePosition);
                    else
                        UpdatePosition(SpherePosition - world.Grid.GetDirection(forwardCell));
						break;
				}

				if(Animator && !walking)
				{
					Animator.SetBool("isWalking", true);
					walking = true;
				}

				// Steps Speed units per second along the tangent; UpdatePosition then pulls the
				// point back to the radius.
				SpherePosition = transform.position + forward * Speed * Time.deltaTime;

				UpdatePosition(forward);

				Rotate();

				// Frees the old cell before claiming the one under the new position, so at most
				// one cell holds this dino.
				if(cell != null)
					cell.Occupant = null;
				
				cell = world.Grid.GetCell(SpherePosition);

				cell.Occupant = gameObject;

				yield return null;
			}

			while(Rotate())
			{
				yield return null;
			}

			if(Animator)
			{
				Animator.SetBool("isWalking", false);

				// With probability TimeoutChance, fires timeout01 or timeout02, since
				// Random.Range(1, 3) yields 1 or 2.
				if(Random.value < TimeoutChance)
					Animator.SetTrigger("timeout0" + Random.Range(1, 3));
			}

			yield return new WaitForSeconds(Random.Range(MinIdleTime, MaxIdleTime));

			// Waits until layer 0 is back in idle, so a timeout animation finishes before the next
			// walk.
			while(Animator && !Animator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
			{
				yield return null;
			}
		}
	}

	private void Update()
	{
		// Clears the tremor animation once TapTimeout has passed since the last tap.
		if(Animator && Time.time - lastTap > TapTimeout)
			Animator.SetBool("tremors", false);
	}

	private bool Rotate()
	{
		// Returns true while more than one degree remains. The factor AngleSpeed*deltaTime/angle
		// turns AngleSpeed degrees per second: at 40, with 0.02 s and 80 degrees left, t is 0.01,
		// so the dino turns 0.8 degrees.
		float angle = Quaternion.Angle(transform.localRotation, targetRotation);

		if(angle < 1)
			return false;

		transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotation, AngleSpeed * Time.deltaTime / angle);

		return true;
	}
		
	public void Tap()
	{
		if(Animator)
			Animator.SetBool("tremors", true);

		if(TapParticles)
			TapParticles.Play();

		lastTap = Time.time;
	}

	private void UpdatePosition(Vector3 forward)
	{
		// Uses the current cell's distance when it is above zero, otherwise the world radius;
		// flyers add flyingHeight.
		float targetRadius = cell != null && cell.Distance > 0 ?
			cell.Distance :
			world.Radius;

		if(flying)
		{
			targetRadius += flyingHeight;
		}
		// Jumps straight to a target more than 5 units away, as on first placement from 0.
		// Otherwise it eases by 10% of the gap: from 10 toward 12 gives 10.2.
		if(Mathf.Abs(radius - targetRadius) > 5.0f)
		{
			radius = targetRadius;
		}
		radius = Mathf.Lerp(radius, targetRadius, 0.1f);

		SpherePosition = SpherePosition.normalized * radius;
		transform.localPosition = SpherePosition;

		// Looks along the outward normal with forward as the up hint, then turns 90 degrees about
		// x so the model's up axis follows the normal.
		targetRotation = Quaternion.LookRotation(SpherePosition, forward) * Quaternion.AngleAxis(90, Vector3.right);
	}

	public void UpdateClothes()
	{
		// Hides every option first, so only the chosen one ends up active.
		for(int i = 0; i < Clothes.Length; i ++)
	{
			for(int j = 0; j < Clothes[i].Options.Length; j ++)
			{
				if(Clothes[i].Options[j] != null)
					Clothes[i].Options[j].SetActive(false);
			}
		}

		string age = SingletonMonoBehaviour<Game>.Instance.Incremental.LastUnlockedAge().Name;

		// In the Paleo age, clothes show only once the Cloth tech is unlocked; every other age
		// shows them.
		bool showCloth = age != "Paleo" || SingletonMonoBehaviour<Game>.Instance.Incremental.IsTechUnlocked("Cloth");

		if(!showCloth)
			return;

		// Without a world, the first pass of ChooseClothes matches only sets whose World is empty.
		DinoWear clothes = ChooseClothes(Clothes, age, world != null ? world.World.Name : string.Empty);

		// Random variant within the set; 0 is just a filler when no set was found.
		int option = clothes != null ? Random.Range(0, clothes.Options.Length) : 0;

		if(clothes != null && clothes.Options[option] != null)
			{
			// The chosen option's Animator replaces the dino's Animator. It gets a fresh override
			// controller built on the old controller's base (one override layer is unwrapped),
			// with the option's AnimationOverride entries applied.
			Animator optionAnimator = clothes.Options[option].GetComponent<Animator>();
			optionAnimator.gameObject.SetActive(true);
			if(optionAnimator != Animator)
				Animator.gameObject.SetActive(false);

			RuntimeAnimatorController rac = Animator.runtimeAnimatorController;

			if(rac is AnimatorOverrideController)
				rac = (rac as AnimatorOverrideController).runtimeAnimatorController;

			AnimatorOverrideController aoc = new AnimatorOverrideController(rac);

			AnimationOverride ao = optionAnimator.GetComponent<AnimationOverride>();
			if(ao)
				aoc.ApplyOverrides(ao.OverridesDictionary);

			optionAnimator.runtimeAnimatorController = aoc;

			Animator = optionAnimator;
		}
		else
			Debug.LogError("No clothes found for " + age + " and " + world.World.Name);

		// Stamps the time as a tap does, so any walk in progress ends.
		lastTap = Time.time;
	}

	/// <summary>
	/// Prefers the first set that has options and matches both age and world, then the first with
	/// options matching age alone; returns null when neither exists.
	/// </summary>
	static public DinoWear ChooseClothes(DinoWear[] clothes, string age, string world)
	{
		for(int i = 0; i < clothes.Length; i ++)
		{
			if(age == clothes[i].Age && clothes[i].World == world && clothes[i].Options.Length > 0)
				return clothes[i];
		}

		for(int i = 0; i < clothes.Length; i ++)
		{
			if(age == clothes[i].Age && clothes[i].Options.Length > 0)
				return clothes[i];
		}

		return null;
	}
}

/// <summary>
/// One clothing set: the variant objects a dino may wear in a given age and world.
/// </summary>
[System.Serializable]
public class DinoWear
{
	public string Age;
	public string World;
	public GameObject[] Options;
}
