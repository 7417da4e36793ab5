/*
 * Keeps the rain effects held by ResourceManager in step with the graphics quality setting. In
 * Start and on every GameData.QualityChange event, all of them are turned on when
 * gfxQualitySetting is above zero and off at zero. On destroy they are switched off and the
 * handler is unsubscribed.
 */
using UnityEngine;

public class AlienPickaxeEffectScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GameData.QualityChange += CheckQualitySettings;
        CheckQualitySettings ();
	}

    private void OnDestroy () {
        // Only the first effect is checked; if it is on, every effect in the array is turned off.
        if (ResourceManager.rainEffects[0] != null && ResourceManager.rainEffects[0].enabled) {
            for (int i = 0; i < ResourceManager.rainEffects.Length; i++) {
                ResourceManager.rainEffects[i].enabled = false;
            }
        }
        GameData.QualityChange -= CheckQualitySettings;
    }

    void CheckQualitySettings () {
        if (GameData.gfxQualitySetting > 0) {
            for (int i = 0; i < ResourceManager.rainEffects.Length; i++) {
                ResourceManager.rainEffects[i].enabled = true;
            }
        } else {
            for (int i = 0; i < ResourceManager.rainEffects.Length; i++) {
                ResourceManager.rainEffects[i].enabled = false;
            }
        }
    }
}
