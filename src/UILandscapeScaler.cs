/*
 * Shows or hides this object and swaps its RectTransform anchors to match the screen orientation,
 * rechecking each time GUIextensions raises ScreenLandscapeSwap.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILandscapeScaler : MonoBehaviour
{
    public RectTransform rt;

    public Vector2 landscapeMinAnchor;
    public Vector2 landscapeMaxAnchor = Vector2.one;
    public Vector2 portraitMinAnchor;
    public Vector2 portraitMaxAnchor = Vector2.one;

    public bool activeLandscape = true;
    public bool activePortrait = true;

    public bool doResize = true;

    void Start()
    {
        if(null == rt)
        {
            rt = transform as RectTransform;
        }

        // Removing the handler before adding it keeps to a single subscription.
        GUIextensions.ScreenLandscapeSwap -= CheckOrientation;
        GUIextensions.ScreenLandscapeSwap += CheckOrientation;

        CheckOrientation();
    }

    /// <summary>
    /// Unsubscribing stops the static event from calling this component after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        GUIextensions.ScreenLandscapeSwap -= CheckOrientation;
    }

    void CheckOrientation()
    {
        if(null == rt)
        {
            return;
        }

        // The subscription is tied to Start and OnDestroy, not to enabling, so a hidden object
        // still hears later swaps and can show itself again.
        if (GUIextensions.IsLandscape)
        {
            gameObject.SetActive(activeLandscape);
        }
        else
        {
            gameObject.SetActive(activePortrait);
        }

        if (doResize)
        {

            rt.anchorMin = GUIextensions.IsLandscape ? landscapeMinAnchor : portraitMinAnchor;
            rt.anchorMax = GUIextensions.IsLandscape ? landscapeMaxAnchor : portraitMaxAnchor;
            // A zero sizeDelta makes the rect fill exactly the area between its anchors.
            rt.sizeDelta = Vector2.zero;
        }
    }
}
