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
    /// Applies the flag of the platform the build is for: WebGL, standalone, else mobile.
    /// </summary>
    public void CheckActiveStatus()
    {
#if UNITY_WEBGL
        ChangeActive(activeWebGL);
#elif UNITY_STANDALONE
        ChangeActive(activeStandalone);
#else
        ChangeActive(activeMobile);
#endif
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
