// Stand-in for M8's SingletonBehaviour<T> (M8): a MonoBehaviour whose live instance is kept in the
// static `instance`. Awake sets it and calls OnInstanceInit, which a subclass overrides for its own
// set-up; OnDestroy clears it.
using UnityEngine;

namespace M8
{
    public abstract class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
    {
        public static T instance { get; private set; }

        protected virtual void OnInstanceInit()
        {
        }

        protected virtual void Awake()
        {
            instance = (T)this;
            OnInstanceInit();
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(instance, this))
            {
                instance = null;
            }
        }
    }
}
