using UnityEngine;

using UnityEngine.EventSystems;

public class UIWindowsStoreGate : MonoBehaviour {

	public bool includeOfferWallAvailability = false;

	public EventTrigger.TriggerEvent defaultTrigger;
	public EventTrigger.TriggerEvent windowsStoreTrigger;

	public void ExecuteTrigger()
	{
		BaseEventData eventData = new BaseEventData( EventSystem.current );
		eventData.selectedObject = this.gameObject;

		bool windowsPlatform = false;
		#if UNITY_WSA || UNITY_WSA_10_0 || UNITY_WP8
		windowsPlatform = true;
		#endif

		bool offerwallEnabled = PluginController.IsOfferwallEnabled();
		if( windowsPlatform || !(includeOfferWallAvailability?offerwallEnabled:true) )
			windowsStoreTrigger.Invoke( eventData );
		else
			defaultTrigger.Invoke( eventData );
	}
}
