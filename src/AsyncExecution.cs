/*
 * Runs an action once, delay seconds later, through a coroutine on this component; WaitForSeconds
 * counts scaled time.
 */
using System;
using System.Collections;
using UnityEngine;

public class AsyncExecution : MonoBehaviour {
    public void Async(Action action, float delay) {
        StartCoroutine(RunAfter(action, delay));
    }

    private IEnumerator RunAfter(Action action, float delay) {
        yield return new WaitForSeconds(delay);
        action();
    }
}
