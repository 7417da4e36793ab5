// Stand-in for UnityEngine.GameObject: a named object with a transform and components. Adding a
// component to an active object sends Awake and OnEnable at once; an inactive object sends them when
// it is first activated. Every object gets a RectTransform, so UI and world objects are alike here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        private readonly RectTransform m_Transform;
        private bool m_ActiveSelf = true;
        internal bool m_WasActiveInHierarchy;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var type in components)
            {
                if (GetComponent(type) == null)
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            m_ActiveSelf = active;
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_WasActiveInHierarchy = active;
            PlayerLoop.Register(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string can be set as a tag here; in Unity, setting a tag that is not defined in the
        /// project's tag list throws an exception.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed)
                {
                    return false;
                }
                var parent = m_Transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            PlayerLoop.RefreshActivation(this);
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var component = CreateComponent(componentType);
            PlayerLoop.ComponentAdded(component);
            return component;
        }

        internal Component CreateComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform))
            {
                return m_Transform;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
            {
                if (!c.m_Destroyed && c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components)
            {
                if (!c.m_Destroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform)
            {
                CollectInChildren(child.gameObject, includeInactive, list);
            }
        }

        /// <summary>
        /// Parents are searched whether they are active or not, while Unity's GetComponentInParent
        /// without includeInactive returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>
        /// Components are reached here even when the object is inactive; Unity sends no message to
        /// an inactive object.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !c.m_Destroyed)
                {
                    received |= Messages.SendWithValue(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// The name is matched whole: a name containing '/' is not walked as a hierarchy path, as
        /// Unity's Find does.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in PlayerLoop.AllGameObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
