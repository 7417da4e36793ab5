// Stand-ins for UnityEngine.EventSystems: UIBehaviour (the base of the uGUI components),
// EventSystem (current: the enabled one, else null), BaseEventData and EventTrigger.TriggerEvent
// (a UnityEvent that passes the event data). No input events are raised here: the code invokes the
// triggers itself.
using System;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable()
        {
            current = this;
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }

        public GameObject selectedObject { get; set; }
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }
    }
}
