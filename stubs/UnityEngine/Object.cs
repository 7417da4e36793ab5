// Stand-in for UnityEngine.Object: the base of every engine object. A destroyed object compares
// equal to null, as in Unity; Instantiate clones (see Cloner), Destroy runs at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        private static int s_NextId = 1;
        private readonly int m_InstanceId = s_NextId++;
        private string m_Name;
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name ?? GetType().Name; }
            set { m_Name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && m_Destroyed;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null, null, true);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, null, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, null, null, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, position, rotation, true);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, position, rotation, true);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                PlayerLoop.DestroyNow(obj);
            }
        }

        /// <summary>
        /// This body is empty, so the call does nothing here, while Unity keeps the target alive
        /// through later scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in FindObjectsOfType(typeof(T)))
            {
                return (T)o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in FindObjectsOfType(typeof(T)))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in PlayerLoop.AllGameObjects())
            {
                // A GameObject of the asked type is listed before the activeInHierarchy check, so
                // inactive GameObjects are returned too, unlike Unity's FindObjectsOfType, which
                // skips inactive objects.
                if (type.IsInstanceOfType(go))
                {
                    list.Add(go);
                }
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var c in go.m_Components)
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    {
                        list.Add(c);
                    }
                }
            }
            return list.ToArray();
        }
    }
}
