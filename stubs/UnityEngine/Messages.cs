// Part of the UnityEngine stand-in: finds and calls a MonoBehaviour's message methods by name
// (any visibility, declared on the class or a base class), as the engine does. An exception in a
// message is logged, as Unity logs it, and the loop goes on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        private static MethodInfo[] Find(Type type, string name)
        {
            if (!s_Cache.TryGetValue((type, name), out var found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(Flags))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && list.TrueForAll(x => x.GetParameters().Length != m.GetParameters().Length))
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                s_Cache[(type, name)] = found;
            }
            return found;
        }

        internal static bool Has(object target, string name)
        {
            return Find(target.GetType(), name).Length > 0;
        }

        // Calls the overload that takes these arguments; returns what it returned.
        internal static object Invoke(object target, string name, params object[] args)
        {
            foreach (var m in Find(target.GetType(), name))
            {
                if (m.GetParameters().Length == args.Length)
                {
                    return Call(target, m, args);
                }
            }
            return null;
        }

        // SendMessage: a method with one parameter gets the value, one with none is called without it.
        internal static bool SendWithValue(object target, string name, object value)
        {
            var methods = Find(target.GetType(), name);
            foreach (var m in methods)
            {
                if (m.GetParameters().Length == 1)
                {
                    Call(target, m, new[] { value });
                    return true;
                }
            }
            foreach (var m in methods)
            {
                if (m.GetParameters().Length == 0)
                {
                    Call(target, m, new object[0]);
                    return true;
                }
            }
            return false;
        }

        private static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(target, args);
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb && (m.Name == "Start" || m.Name == "OnApplicationPause"))
                {
                    // A message written as a coroutine runs as one.
                    mb.StartCoroutine(routine);
                    return null;
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
