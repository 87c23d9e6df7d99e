// Part of the stand-in for the Unity engine: UnityEvent with runtime listeners and persistent (described) listeners.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void RemoveAllListeners()
        {
            ClearRuntime();
        }

        internal abstract void ClearRuntime();

        internal void InvokePersistent(object[] dynamicArgs)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                call.Invoke(dynamicArgs);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }

        internal override void ClearRuntime()
        {
            calls.Clear();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }

        internal override void ClearRuntime()
        {
            calls.Clear();
        }
    }

    [Serializable]
    internal sealed class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;
        public bool hasArgument;

        internal void Invoke(object[] dynamicArgs)
        {
            if (target == null)
            {
                return;
            }
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (m.Name != methodName)
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (hasArgument && ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    args = new[] { pt.IsEnum ? Enum.Parse(pt, argument) : Convert.ChangeType(argument, pt, CultureInfo.InvariantCulture) };
                }
                else if (!hasArgument && ps.Length == dynamicArgs.Length && (ps.Length == 0 || ps[0].ParameterType.IsInstanceOfType(dynamicArgs[0])))
                {
                    args = dynamicArgs;
                }
                else if (!hasArgument && ps.Length == 0)
                {
                    args = new object[0];
                }
                if (args != null)
                {
                    try
                    {
                        m.Invoke(target, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                    return;
                }
            }
            Debug.LogError("Listener " + target.GetType().Name + "." + methodName + " not found.");
        }
    }
}
