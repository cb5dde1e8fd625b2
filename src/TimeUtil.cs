/*
 * A coroutine that waits a given number of real seconds, checking realtimeSinceStartup once per
 * frame, so it still finishes while Time.timeScale is 0. A zero or negative time ends it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeUtil : MonoBehaviour
{
    public static IEnumerator WaitForSecondsIgnoreTimeScale(float time)
    {
        var targetTime = Time.realtimeSinceStartup + time;
        while (Time.realtimeSinceStartup < targetTime)
        {
            yield return new WaitForEndOfFrame();
        }
    }
}
