using System.Collections;
using UnityEngine;

/// <summary>
/// The housing of a world: one model per age, each named after its age.
/// </summary>
public class Housing : MonoBehaviour
{
    public GameObject[] Models;

    private void Start()
    {
        StartCoroutine(ShowWhenReady());
    }

    IEnumerator ShowWhenReady()
    {
        // The current age needs the game state.
        while (!Game.Instance.Ready)
            yield return null;

        ShowCurrentHousing();
    }

    public GameObject GetHousing(Age age)
    {
        for (int i = 0; i < Models.Length; i++)
        {
            if (Models[i].name == age.Name)
            {
                return Models[i];
            }
        }

        return null;
    }

    public void ShowCurrentHousing()
    {
        string age = Game.Instance.Incremental.LastUnlockedAge().Name;
        for (int i = 0; i < Models.Length; i++)
        {
            Models[i].SetActive(Models[i].name == age);
        }
    }
}
