/*
 * On start, plays the cheese-finding sound and opens the festive egg popup.
 */
using UnityEngine;

public class CreepBunnyMobItemRoll : MonoBehaviour {

	// Use this for initialization
	void Start () {
		AudioManager.Play (ResourceManager.AudioLabel.CheeseFinding);

		UIFestiveEggPopup.CreateFestiveEgg ();
	}

}
