/*
 * Invokes a serialized event with this GameObject as the selected object, either once at Start or
 * on every enable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class OnEnableEventTrigger : MonoBehaviour
{
    public EventTrigger.TriggerEvent ResponseCallback;
    public bool triggerOnStart;

    /// <summary>
    /// Start runs only once per component, so triggerOnStart gives a single firing. Otherwise
    /// OnEnable fires the event each time the object is enabled.
    /// </summary>
    void Start()
    {
        if (triggerOnStart)
        {
            TriggerEvent();
        }
    }

    void OnEnable()
    {
        if (!triggerOnStart)
        {
            TriggerEvent();
        }
    }

    public void TriggerEvent()
    {
        BaseEventData data = new BaseEventData(EventSystem.current);
        data.selectedObject = gameObject;
        ResponseCallback.Invoke(data);
    }
}
