// Stand-ins for UnityEngine.Component, Behaviour and MonoBehaviour: components on a GameObject.
// MonoBehaviours get the engine's messages from PlayerLoop (Awake, OnEnable, Start, Update,
// LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit) and run
// coroutines and Invoke calls on game time.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Filled;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set
            {
                if (m_GameObject != null)
                {
                    m_GameObject.name = value;
                }
            }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string value)
        {
            return m_GameObject.CompareTag(value);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_GameObject.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnabledSent;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                PlayerLoop.RefreshEnabled(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            Coroutine c = StartCoroutine((IEnumerator)Messages.Invoke(this, methodName));
            if (c != null)
            {
                c.m_MethodName = methodName;
            }
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            Invokes.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // A repeat rate of zero or below is taken here as a single call, since Invokes.Run
            // repeats an entry only when its rate is above zero; Unity instead throws an exception
            // for a repeat rate at or below 0.00001.
            Invokes.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Invokes.Cancel(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Invokes.Cancel(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Invokes.IsInvoking(this, methodName);
        }
    }
}
