using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs actions after a delay.
/// </summary>
public class AsyncExecution : MonoBehaviour {
    public void Async(Action action, float delay) {
        StartCoroutine(RunAfter(action, delay));
    }

    private IEnumerator RunAfter(Action action, float delay) {
        yield return new WaitForSeconds(delay);
        action();
    }
}
