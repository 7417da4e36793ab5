/*
 * Puts normalSprite on an Image at Awake, using this object's own Image when none is assigned;
 * with no Image found it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeSpriteForPlatform : MonoBehaviour
{
    public Image targetImage;
    public Sprite normalSprite;
    public Sprite kongSprite;

    void Awake()
	{
		if(null == targetImage)
		{
			targetImage = GetComponent<Image>();
		}

		UpdateImage();
	}

	private void UpdateImage()
	{
		if(null == targetImage)
		{
			return;
		}

		Sprite toApply = normalSprite;
		
		targetImage.sprite = toApply;
	}

}
