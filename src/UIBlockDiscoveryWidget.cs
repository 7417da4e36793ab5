/*
 * Displays one candidate block in a discovery popup with its icon and localized name, forwards a
 * tap to the parent popup's SelectBlock, and plays its colour tweens forward on Show and in
 * reverse for the outro.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBlockDiscoveryWidget : MonoBehaviour
{
    public Image icon;
    public Text titleText;

    public GameObject viewRoot;

    public UIBlockDiscoveryPopup parentPopup;

    public UITweenColor[] tweenColors;

    public BlockIndex targetBlock;

    public void SetBlockToDiscover(BlockIndex index)
    {
        targetBlock = index;
        icon.sprite = BlockLevelManager.BlockDataDict[targetBlock].Icon;
        titleText.text = Localizer.GetLocalString(targetBlock);

    }

    public void OnSelectBlockDiscovery()
    {
        parentPopup.SelectBlock(targetBlock);
    }

    public void Hide()
    {
        // Hides at once, with no tween.
        viewRoot.SetActive(false);
    }

    public void OutroAnimation()
    {
        for(int i=0; i< tweenColors.Length; i++)
        {
            tweenColors[i].reverse = true;
            tweenColors[i].Play();
        }
    }

    public void Show()
    {
        viewRoot.SetActive(true);
        for (int i = 0; i < tweenColors.Length; i++)
        {
            tweenColors[i].reverse = false;
            tweenColors[i].Play();
        }
    }
}
