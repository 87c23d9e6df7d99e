/*
 * Collects actions in a static list and runs them on the next Update of one Loom object, which is
 * created on first queue and kept across scene loads. RunAsync calls its action at once on the
 * caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeRix
{
    public class Loom : MonoBehaviour
    {
        private static Loom _current;
        private static List<Action> _actions = new List<Action>();

        public static void QueueOnMainThread(Action action)
        {
            if (!_current)
            {
                _current = new GameObject("Loom").AddComponent<Loom>();
                DontDestroyOnLoad(_current.gameObject);
            }
            _actions.Add(action);
        }

        public static void RunAsync(Action action)
        {
            action();
        }

        private void Update()
        {
            // The list is copied and cleared before running, so actions queued by a running action
            // wait for the next frame.
            Action[] actions = _actions.ToArray();
            _actions.Clear();
            foreach (Action action in actions)
            {
                action();
            }
        }

        private void OnDestroy()
        {
            _actions.Clear();
        }
    }
}
