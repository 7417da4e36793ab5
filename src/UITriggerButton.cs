/*
 * Presses TriggerButton from code by invoking its onClick listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITriggerButton : MonoBehaviour {

	public Button TriggerButton;

	public void TriggerInvoke(){
		if( TriggerButton.onClick != null ){
			TriggerButton.onClick.Invoke();
		}
	}

}
