// Stand-ins for UnityEngine.Events: UnityAction and UnityEvent (the callback lists behind button
// clicks and event triggers). Invoke calls the listeners: first the persistent ones (what a scene
// or prefab would have serialized: a method on an engine object), then those added with
// AddListener. Instantiate copies the persistent ones, pointed at the copies of objects inside the
// cloned tree; listeners added with AddListener are not copied, as in Unity. A persistent listener
// may hold a fixed argument (an int, a string...) that it is called with, as a scene's may.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        private sealed class PersistentCall
        {
            private Object target;
            private MethodInfo method;
            private object argument;

            // For Instantiate, which makes the copy and then sets its fields.
            private PersistentCall()
            {
            }

            public PersistentCall(Object target, MethodInfo method, object argument)
            {
                this.target = target;
                this.method = method;
                this.argument = argument;
            }

            public void Invoke(object arg)
            {
                if (target == null)
                {
                    return;
                }
                object[] args = method.GetParameters().Length == 1 ? new[] { argument ?? arg } : new object[0];
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        // Not named m_..., so Instantiate copies it (see Cloner).
        private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        protected void AddPersistent(Delegate call, object argument = null)
        {
            if (!(call.Target is Object target))
            {
                throw new ArgumentException("A persistent listener must be a method of a UnityEngine.Object.");
            }
            persistentCalls.Add(new PersistentCall(target, call.Method, argument));
        }

        protected void InvokePersistent(object arg)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                call.Invoke(arg);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> m_Calls = new List<UnityAction>();

        // Host side: a listener as a scene would serialize it, kept by Instantiate.
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistent(call);
        }

        public void AddPersistentListener<T>(UnityAction<T> call, T argument)
        {
            AddPersistent(call, argument);
        }

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var call in m_Calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        // Host side: a listener as a scene would serialize it, kept by Instantiate. It may take the
        // argument or nothing.
        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddPersistent(call);
        }

        public void AddPersistentListener(UnityAction call)
        {
            AddPersistent(call);
        }

        public void AddListener(UnityAction<T0> call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            m_Calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (var call in m_Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
