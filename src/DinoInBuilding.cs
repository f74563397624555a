/*
 * Registers a dino figure with its parent building while it is enabled. Once the game reports
 * ready, it dresses the figure like the matching free-roaming dino prefab. The set comes from
 * DinoBehaviour.ChooseClothes over the prefab's wear list. Its first option is cloned, the
 * figure's held props are moved into the clone, and the clone's children then replace this
 * object's children before the Animator is rebound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DinoInBuilding : MonoBehaviour
{
	public string DinoName;
	public Animator Animator;

	private void OnEnable()
	{
		BuildingBehaviour parent = GetComponentInParent<BuildingBehaviour>();
		if(parent)
		{
			parent.Dinos.Add(this);
		}

		StartCoroutine(UpdateWhenReady());
	}

	private void OnDisable()
	{
		BuildingBehaviour parent = GetComponentInParent<BuildingBehaviour>();
		if(parent)
		{
			parent.Dinos.Remove(this);
		}
	}

	IEnumerator UpdateWhenReady()
	{
		// UpdateClothes needs the unlocked ages and the prefab lookup, so it waits one frame at a
		// time until the game is ready.
		while(!SingletonMonoBehaviour<Game>.Instance.Ready)
			yield return null;

		UpdateClothes();
	}

	public void UpdateClothes()
	{
		// Falls back to the GameObject's name.
		if(string.IsNullOrEmpty(DinoName))
			DinoName = name;

		DinoBehaviour prefabDino = SingletonMonoBehaviour<Game>.Instance.FindDinoPrefab(DinoName).GetComponent<DinoBehaviour>();

		string age = SingletonMonoBehaviour<Game>.Instance.Incremental.LastUnlockedAge().Name;

		bool showCloth = age != "Paleo" || SingletonMonoBehaviour<Game>.Instance.Incremental.IsTechUnlocked("Cloth");

		if(showCloth)
		{
			string world = string.Empty;
			WorldBehaviour worldBehaviour = GetComponentInParent<WorldBehaviour>();
			if(worldBehaviour != null)
				world = worldBehaviour.World.Name;
			else
				Debug.LogError("DinoInBuilding outside of world", this);

			DinoWear clothes = DinoBehaviour.ChooseClothes(prefabDino.Clothes, age, world);

			if(clothes != null)
			{
				// Takes the first option rather than a random one.
				SwapCharacter(clothes.Options[0], gameObject);
			}
		}
	}

	private void SwapCharacter(GameObject source, GameObject target)
	{
		// Works on a copy, so the prefab keeps its own children.
		GameObject tmpSource = Instantiate(source);

		SwapProp(tmpSource.transform, target.transform, "MP_Object_R");
		SwapProp(tmpSource.transform, target.transform, "MP_HaySack_R");
		SwapProp(tmpSource.transform, target.transform, "MP_Object_L");

		SwapChildren(tmpSource.transform, target.transform);

		Destroy(tmpSource);

		Animator = target.GetComponent<Animator>();
		// Rebind makes the Animator pick up the newly moved hierarchy.
		Animator.Rebind();
	}

    private void SwapProp(Transform source, Transform target, string name)
    {
        Transform sourceChild = source.FindRecursive(name);
        Transform targetChild = target.FindRecursive(name);

        if(sourceChild == null || targetChild == null)
            return;

        // Arguments are reversed: the copy's prop contents are deleted and this figure's held
        // objects move into the copy's attachment point, so they survive when the copy's hierarchy
        // replaces this one.
        SwapChildren(targetChild, sourceChild);
    }

    void SwapChildren(Transform source, Transform target)
	{
		target.DestroyChildren();

		while(source.childCount > 0)
		{
			// Always takes index 0, because each SetParent removes that child from the source.
			Transform child = source.GetChild(0);
			child.SetParent(target, false);
		}
	}
}
