/*
 * A coroutine runs one UFO visit. The UFO glides in over two seconds to a random point at Height,
 * then wanders over the sphere until its time runs out, it is hit, camera drag is disabled or the
 * GUI is fully hidden. It then either crashes with a currency reward or speeds away, and finally
 * destroys itself. Hit sets the flag that the flying loop checks each frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

public class Ufo : MonoBehaviour
{
	public PlayableDirector HitTimeline;
	public AudioEvent ArriveAudio;
	public AudioEvent LoopAudio;
	public AudioEvent LeaveAudio;
	public AudioEvent CrashAudio;
	public AudioSource AudioSource;
	public float Height = 37.5f;
	public float MinSpeed = 40;
	public float MaxSpeed = 120;
	public float MaxDirChange = 10;
	public float DirChangeChance = 0.02f;
	public float MinLoopVolume = 0.5f;
	public float MaxLoopVolume = 1.0f;
	public float MinLoopDistance = -10;
	public float MaxLoopDistance = 20;

	bool hit;

	public IEnumerator Fly()
	{
		gameObject.SetActive(true);
		// One random difficulty sets both speed and reward, so faster UFOs pay more.
		float difficulty = Random.value;
		ArriveAudio.Play(AudioSource, 0);
		hit = false;
		float speed = Mathf.Lerp(MinSpeed, MaxSpeed, difficulty);
		Vector3 arrivePos = Random.onUnitSphere * Height;
		float arriveTime = 2.0f;
		// The start velocity is perpendicular to the arrival point, so the UFO comes in
		// tangentially; at a pole this vector is zero and the UFO starts at the arrival point.
		Vector3 startSpeed = new Vector3(-arrivePos.z, 0, arrivePos.x).normalized * speed;
		Vector3 startPos = arrivePos + (-startSpeed) * arriveTime;
		float startTime = Time.time;

		while(Time.time - startTime < arriveTime) // Arriving
		{
			float t = (Time.time - startTime)/arriveTime;
			transform.position = Vector3.Lerp(startPos, arrivePos, t);
			UpdateRotation();
			yield return null;
		}

		LoopAudio.Play(AudioSource, 0);
		// flyTime counts from startTime, so the two arrival seconds are part of the 8 to 19
		// seconds.
		int flyTime = Random.Range(8, 20);
		// This rotation moves the position by one second of startSpeed; slerping it by deltaTime
		// advances the UFO along the sphere at about that speed.
		Quaternion rotationSpeed = Quaternion.FromToRotation(arrivePos.normalized, (arrivePos + startSpeed).normalized);
		Vector3 lastSpeed = startSpeed;
		float dirChange = Random.Range(-MaxDirChange, MaxDirChange);
		while(Time.time - startTime < flyTime && !hit && Gui.Views.GlobalHideMask != PanelMask.Full) // Flying
		{
			if(!SingletonMonoBehaviour<Game>.Instance.WorldCamera.EnableDrag)
				break;
			Vector3 newPos = Quaternion.Slerp(Quaternion.identity, rotationSpeed, Time.deltaTime) * transform.position;
			lastSpeed = (newPos - transform.position).normalized * speed;
			transform.position = newPos;
			UpdateRotation();
			Quaternion dirChangeRot = Quaternion.AngleAxis(dirChange, transform.position.normalized);
			// Steering turns the last velocity by dirChange degrees around the local up, so a
			// constant dirChange makes the UFO circle.
			rotationSpeed = Quaternion.FromToRotation(newPos.normalized, (newPos + dirChangeRot * lastSpeed).normalized);
			if(Random.value < DirChangeChance)
			{
				dirChange = Random.Range(-MaxDirChange, MaxDirChange);
			}

			Vector3 ufoInCamera = SingletonMonoBehaviour<Game>.Instance.WorldCamera.Camera.transform.InverseTransformPoint(transform.position);
			Vector3 originInCamera = SingletonMonoBehaviour<Game>.Instance.WorldCamera.Camera.transform.InverseTransformPoint(Vector3.zero);
			// The distance is positive when the UFO is nearer the camera than the world origin;
			// with the defaults, a distance of 5 gives t 0.5 and a volume of 0.75.
			float distance = originInCamera.z - ufoInCamera.z;
			AudioSource.volume = Mathf.Lerp(MinLoopVolume, MaxLoopVolume, (distance - MinLoopDistance)/(MaxLoopDistance - MinLoopDistance));

			yield return null;
		}
		// Restores full volume for the crash or leave sound.
		AudioSource.volume = 1;

		if(hit)
		{
			CrashAudio.Play(AudioSource, 0);
			float rewardTime = Mathf.Lerp((float)GameVars.MinUfoRewardTime.TotalSeconds, (float)GameVars.MaxUfoRewardTime.TotalSeconds, difficulty);
			// The reward is the current per-second income times a time between the min and max
			// reward times, converted into the generation currency of one random building.
			BigNum reward = (SingletonMonoBehaviour<Game>.Instance.Incremental.CurrencyPerSecond * (BigNum)rewardTime).Round();
			IncrementalAmount amount = new IncrementalAmount(IncrementalCurrency.Taps, reward);
			IncrementalCurrency currency = SingletonMonoBehaviour<Game>.Instance.Incremental.Buildings[Random.Range(0, SingletonMonoBehaviour<Game>.Instance.Incremental.Buildings.Count)].GenerationCurrency(SingletonMonoBehaviour<Game>.Instance.Incremental);
			amount = SingletonMonoBehaviour<Game>.Instance.Incremental.AmountToCurrency(amount, currency);
			SingletonMonoBehaviour<Game>.Instance.Incremental.IncrementAmount(amount);
			HitTimeline.Play();
			Gui.Views.UfoBonus.Show(amount, transform.position);
			// Waits for both the timeline and the crash sound to finish before the UFO is
			// destroyed.
			while(HitTimeline.state == PlayState.Playing || AudioSource.isPlaying)
			{
				yield return null;
			}
		}
		else
		{
			LeaveAudio.Play(AudioSource, 0);
			startTime = Time.time;
			while (Time.time - startTime < arriveTime) // Leaving
			{
				transform.position += lastSpeed * Time.deltaTime;
				// Speed grows by 10% each frame, so the exit accelerates more at higher frame
				// rates.
				lastSpeed *= 1.1f;
				UpdateRotation();
				yield return null;
			}
		}
		Destroy(gameObject);
	}

	private void UpdateRotation()
	{
		// Aligns the UFO's up with the sphere normal at its position.
		transform.rotation = Quaternion.FromToRotation(Vector3.up, transform.position.normalized);
	}

	public void Hit()
	{
		MissionsManager.Inst.MissionEvent(MissionData.MissionType.TapUFO);
		this.hit = true;
	}
}
