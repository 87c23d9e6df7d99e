using System;
using System.Collections;
using UnityEngine;

public class DelayInvokeUtils : MonoSingleton<DelayInvokeUtils>
{
    public void DelayInvoke(Action action, float delaySeconds)
    {
        StartCoroutine(DelayToInvokeDo(action, delaySeconds));
    }

    public static IEnumerator DelayToInvokeDo(Action action, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action();
    }
}
