/*
 * Shows progress on an Image's fill amount and switches between a midway colour and a full colour.
 * The colours come from the inspector when customColorScheme is set and from ResourceManager
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class UIBarFill : MonoBehaviour
{
	public Image barImage;

    [SerializeField]
    bool customColorScheme;
    [ShowIf("customColorScheme", true)]
    public Color midwayColor;
    [ShowIf("customColorScheme", true)]
    public Color fullColor;

    /// <summary>
    /// Remembers which colour is applied, so the colour is reassigned only when the bar crosses
    /// full.
    /// </summary>
    bool colorSetAsFull = false;

    void Awake()
    {
        colorSetAsFull = false;
        barImage.color = customColorScheme ? midwayColor : ResourceManager.progressBarMidway;
    }

	public void SetBarFillPercent(float percentFull)
	{
		// Input outside 0 to 1 is clamped; 1.3 fills the bar and selects the full colour, and a
		// later 0.9 restores the midway colour.
		float clippedPercent = Mathf.Clamp01(percentFull);
		barImage.fillAmount = clippedPercent;

		if(clippedPercent >= 1f  && !colorSetAsFull)
		{
            barImage.color = customColorScheme ? fullColor : ResourceManager.progressBarFull;
            colorSetAsFull = true;
		}
        else if(clippedPercent < 1f && colorSetAsFull)
        {
            barImage.color = customColorScheme ? midwayColor : ResourceManager.progressBarMidway;
            colorSetAsFull = false;
        }
	}
}
