/*
 * Swaps a button Image between normal and highlight sprites; HighlightOn records the shown state
 * so a repeat request changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDButtonHighlight : MonoBehaviour 
{
	public Image buttonImage;
	public Sprite normal;
	public Sprite highlight;
	public bool HighlightOn = false;

	public void SetHighlight(bool turnOn)
	{
		if (turnOn && !HighlightOn)
		{
			buttonImage.sprite = highlight;
			HighlightOn = true;
		} else if (!turnOn && HighlightOn)
		{
			buttonImage.sprite = normal;
			HighlightOn = false;
		}
	}

}
