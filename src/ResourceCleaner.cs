//ResourceCleaner.cs
//Purpose: helps with the releasing of unused memory
using UnityEngine;
using System.Collections;

public class ResourceCleaner : MonoSingletonSelfGenerating<ResourceCleaner>
{
  private bool executing = false;
  private const int secondsToSkip = 2; //Only execute 1 of these every 2 seconds
  private System.DateTime lastExecuted = System.DateTime.UtcNow.AddMinutes(-1f);

  /// <summary>
  /// Clean up unused memory, call after each spin
  /// This call is somewhat expensive and when we are on mobile, we want to limit the amount of calls that can be made
  /// in quick succession.
  /// </summary>
  public void Release()
  {
    if (executing)
    {
      return;
    }

    if (SLCWrapper.isQuitting)
    {
      return;
    }

    if ((System.DateTime.UtcNow - lastExecuted).TotalSeconds < secondsToSkip)
    {
      return;
    }

    //execute
    this.StartCoroutine(CleanCoroutine());
  }

  //Let the game finish work before cleaning
  private IEnumerator CleanCoroutine()
  {
    executing = true;
    yield return Resources.UnloadUnusedAssets();
    executing = false;
    lastExecuted = System.DateTime.UtcNow;
  }
}
