// Part of the UnityEngine stand-in: Instantiate. A GameObject is copied with its whole tree: each
// component is made anew (its field initialisers run) and gets the original's serialized fields
// (public or [SerializeField], not [NonSerialized]); references to objects inside the copied tree
// point to the copies, others stay. Arrays, lists and [Serializable] classes are copied by value,
// as Unity's serializer does. Awake and OnEnable follow once the whole copy stands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is Component component)
            {
                var goCopy = (GameObject)Clone(component.gameObject, parent, position, rotation, worldPositionStays);
                int index = component.gameObject.m_Components.IndexOf(component);
                return goCopy.m_Components[index];
            }
            if (!(original is GameObject go))
            {
                var asset = (Object)Activator.CreateInstance(original.GetType(), true);
                var map = new Dictionary<Object, Object>();
                CopyFields(original, asset, map);
                asset.name = original.name + "(Clone)";
                return asset;
            }

            var mapping = new Dictionary<Object, Object>();
            PlayerLoop.Suspend(true);
            GameObject copy;
            try
            {
                copy = CopyTree(go, mapping);
                foreach (var pair in mapping)
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, pair.Value, mapping);
                    }
                }
                copy.name = go.name + "(Clone)";
                var t = copy.transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                    // When the world position is kept under the new parent, only the position is
                    // put back; rotation and scale stay local, whereas Unity's Instantiate in
                    // world space also keeps the world rotation and scale.
                    if (worldPositionStays && !position.HasValue)
                    {
                        t.position = go.transform.position;
                    }
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                }
                if (rotation.HasValue)
                {
                    t.rotation = rotation.Value;
                }
            }
            finally
            {
                PlayerLoop.Suspend(false);
            }
            foreach (var pair in mapping)
            {
                if (pair.Value is GameObject g)
                {
                    g.m_WasActiveInHierarchy = false;
                }
            }
            PlayerLoop.RefreshActivation(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> mapping)
        {
            var copy = new GameObject(source.name, source.activeSelf);
            copy.tag = source.tag;
            copy.layer = source.layer;
            mapping[source] = copy;
            var st = (RectTransform)source.transform;
            var ct = (RectTransform)copy.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            ct.anchorMin = st.anchorMin;
            ct.anchorMax = st.anchorMax;
            ct.pivot = st.pivot;
            ct.sizeDelta = st.sizeDelta;
            mapping[st] = ct;
            foreach (var c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                var cc = copy.CreateComponent(c.GetType());
                cc.m_Filled = c.m_Filled;
                if (c is Behaviour b)
                {
                    ((Behaviour)cc).enabled = b.enabled;
                }
                mapping[c] = cc;
            }
            foreach (Transform child in source.transform)
            {
                var childCopy = CopyTree(child.gameObject, mapping);
                childCopy.transform.SetParent(ct, false);
            }
            return copy;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f) || t.Assembly == typeof(Object).Assembly && !f.IsStatic && !f.Name.StartsWith("m_"))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> mapping)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, mapping));
            }
        }

        private static object CopyValue(object value, Type declared, Dictionary<Object, Object> mapping)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return mapping.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(CopyValue(array.GetValue(i), null, mapping), i);
                    }
                    return copy;
            }
            var type = value.GetType();
            // Any struct or delegate is kept as it is, and any other object not handled below (a
            // Dictionary, say) is shared with the original. Unity's serializer copies no delegates
            // or dictionaries, so in Unity the copy keeps the value its own field initialiser
            // gave.
            if (type.IsValueType || typeof(Delegate).IsAssignableFrom(type))
            {
                return value;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    list.Add(CopyValue(item, null, mapping));
                }
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var obj = Activator.CreateInstance(type, true);
                CopyFields(value, obj, mapping);
                return obj;
            }
            return value;
        }
    }
}
