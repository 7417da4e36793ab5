/*
 * Holds at most one tutorial prefab instance under overLayer, loaded by name from Resources, and
 * is reached through a static instance set in Awake.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class UITutorialManager : MonoBehaviour {

	public Transform overLayer;

	public GameObject currentTutorial = null;

	string tutorialPrefabLocation = "UI/Tutorials/";
	private static UITutorialManager _instance = null;

	public static UITutorialManager Instance => _instance;

	private void Awake() {
		// Keeps the first instance; later copies destroy themselves.
		if (_instance != null) {
			Destroy(gameObject);
		} else {
			_instance = this;
		}

        FTETutorial_1.CreateTutorial();
	}

	public bool ShowTutorial(string prefabName, bool forceTakeover = false) {
		// A destroyed tutorial compares equal to null in Unity, so a new one can show once the old
		// is gone; forceTakeover replaces a live one. Returns false when refused.
		if (null == currentTutorial || forceTakeover) {
			if (null != currentTutorial) {
				UnityEngine.Object.Destroy(currentTutorial);
			}
			GameObject loadingGo = Resources.Load<GameObject>(tutorialPrefabLocation + prefabName);
			var goInstance = Instantiate(loadingGo, overLayer, false);
			currentTutorial = goInstance;
			return true;
		}
		return false;
	}

	public void DestroyTutorials() {
		if (null != currentTutorial) {
			UnityEngine.Object.Destroy(currentTutorial);
			currentTutorial = null;
		}
		UIHUDController.Instance.ClearAllButtonStates();
    }
}
