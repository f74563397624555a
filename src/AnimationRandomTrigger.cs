/*
 * Sets the same trigger on every listed Animator at random intervals between MinTime and MaxTime
 * seconds while enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationRandomTrigger : MonoBehaviour
{
    public Animator[] Animators;
    public string Trigger;
    public float MinTime = 4f;
    public float MaxTime = 6f;

    private IEnumerator enumerator;

    private void OnEnable()
    {
        // The enumerator is kept so OnDisable can stop this exact coroutine; re-enabling starts a
        // fresh one.
        this.StartCoroutine(enumerator = this.RandomTriggers());
    }

    private void OnDisable()
    {
        this.StopCoroutine(this.enumerator);
    }

    private IEnumerator RandomTriggers()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(this.MinTime, this.MaxTime));
            for (int i = 0; i < this.Animators.Length; i++)
            {
                Animators[i].SetTrigger(this.Trigger);
            }
        }
    }
}
