using UnityEngine;

public class SetActiveForPlatform : MonoBehaviour {

    public bool activeMobile;
    public bool activeWebGL;
    public bool activeStandalone;

    public GameObject targetObject;

	// Use this for initialization
	void Awake ()
    {
        CheckActiveStatus();

    }

    /// <summary>
    /// Applies activeMobile only; the other flags are not read here.
    /// </summary>
    public void CheckActiveStatus()
    {
        ChangeActive(activeMobile);
    }

    void ChangeActive(bool status)
    {
        // SetActive is called only when the state actually changes.
        if (targetObject.activeSelf != status)
        {
            targetObject.SetActive(status);
        }
    }
}
