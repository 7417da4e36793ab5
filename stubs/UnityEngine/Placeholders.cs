// Part of the UnityEngine stand-in: no scene or prefab asset exists, so just before one of the
// game's components first wakes, each serialized reference it leaves null that a scene would bind to
// an engine object gets a blank placeholder: a GameObject, Transform or engine component becomes a
// child object named after the field (with that component), an asset (Sprite, Texture2D,
// AudioClip, Material, ...) a blank one. Serialized arrays and lists left null become empty and a
// [Serializable] class left null is made, as Unity's serializer leaves them. References to the
// game's own scripts, array sizes and links between objects are not guessed: the scene code binds
// them, before the object is first activated.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        // Runs once, just before the component's Awake, so the scene code may bind what it binds first.
        internal static void Fill(Component component)
        {
            if (component.m_Filled)
            {
                return;
            }
            component.m_Filled = true;
            var type = component.GetType();
            if (type.Assembly == typeof(Object).Assembly)
            {
                return;
            }
            foreach (var f in Cloner.SerializedFields(type))
            {
                if (f.GetValue(component) != null)
                {
                    continue;
                }
                object value = Make(f.FieldType, f.Name, component);
                if (value != null)
                {
                    f.SetValue(component, value);
                }
            }
        }

        private static object Make(Type type, string name, Component owner)
        {
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && typeof(IList).IsAssignableFrom(type) && !type.IsAbstract)
            {
                return Activator.CreateInstance(type);
            }
            if (!typeof(Object).IsAssignableFrom(type))
            {
                // A [Serializable] class (an AnimationCurve, a data class) is made, as Unity's serializer does.
                bool serializable = type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type);
                return serializable && type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
            }
            if (type.Assembly != typeof(Object).Assembly)
            {
                return null;
            }
            if (type == typeof(GameObject))
            {
                return Child(name, owner);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                var concrete = Concrete(type);
                if (concrete == null)
                {
                    return null;
                }
                var go = Child(name, owner);
                return go.GetComponent(concrete) ?? go.AddComponent(concrete);
            }
            var assetType = Concrete(type);
            if (assetType == null)
            {
                return null;
            }
            var asset = (Object)Activator.CreateInstance(assetType, true);
            asset.name = name;
            return asset;
        }

        private static GameObject Child(string name, Component owner)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        // An abstract engine type gets a concrete stand-in, one of its own namespace first (Graphic: Image).
        private static Type Concrete(Type type)
        {
            if (!type.IsAbstract)
            {
                return type;
            }
            Type found = null;
            foreach (var t in typeof(Object).Assembly.GetTypes())
            {
                if (!t.IsAbstract && type.IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    && (found == null || t.Namespace == type.Namespace && found.Namespace != type.Namespace))
                {
                    found = t;
                }
            }
            return found;
        }
    }
}
