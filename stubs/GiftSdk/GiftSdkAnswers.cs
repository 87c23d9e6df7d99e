// Stand-in plumbing for the Gift SDK stand-ins: their answers come in the frame step, as a service's answer comes later.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class GiftSdkAnswers
{
    private static readonly List<Action> Pending = new List<Action>();

    static GiftSdkAnswers()
    {
        EngineHost.AddFrameSystem(Answer);
        EngineHost.Resetting += Pending.Clear;
    }

    internal static void Later(Action answer)
    {
        Pending.Add(answer);
    }

    private static void Answer()
    {
        while (Pending.Count > 0)
        {
            Action answer = Pending[0];
            Pending.RemoveAt(0);
            answer();
        }
    }
}
