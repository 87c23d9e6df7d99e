/*
 * Runs an action after a delay in real time, unaffected by Time.timeScale. The caller has to start
 * the coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CNBUtil
{
    public static class CNBCoroutineUtil
    {
        public static IEnumerator DelayAction(float delaySeconds, Action action)
        {
            yield return new WaitForSecondsRealtime(delaySeconds);
            action();
        }
    }
}
