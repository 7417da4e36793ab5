/*
 * Fires a serialized event, with this GameObject as the selected object, after a delay in seconds
 * or after a frame coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIDelayTrigger : MonoBehaviour {

	public float delay;

	public EventTrigger.TriggerEvent trigger;

    public void StartTimerTrigger()
	{
        // The coroutine runs on this component, so deactivating the GameObject stops it before
        // DoTrigger fires.
        StartCoroutine(CoroutineUtility.SimpleTimer(delay, DoTrigger));
	}

    public void StartFrameTrigger()
    {
        StartCoroutine(CoroutineUtility.SimpleWaitFrame(DoTrigger));
    }

	void DoTrigger()
	{
		BaseEventData data = new BaseEventData(EventSystem.current);
		data.selectedObject = gameObject;
		trigger.Invoke(data);
	}
}
