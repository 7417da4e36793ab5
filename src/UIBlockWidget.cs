/*
 * Renders one block tile: icon, stock count, name and a background tinted by whether the furnace
 * can convert the block. While active it listens to GameData.BlockAddedEvent and refreshes on
 * every addition; OnActivate fades the tile in and OnDeactivate hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using M8;
using TMPro;
using I2.Loc;

public class UIBlockWidget : MonoBehaviour {
    public BlockIndex selectedBlock;
    public Image blockImage;
    public Image background;
    public CanvasGroup fadeGroup;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI countText;
    public Localize nameLoc;
    public Color craftableColor;
    public Color uncraftableColor;
    public bool instantAlpha;

    public void OnActivate()
    {
        // Removing before adding keeps this tile to one subscription, even if OnActivate is called
        // twice.
        GameData.BlockAddedEvent -= OnBlockAddded;
        GameData.BlockAddedEvent += OnBlockAddded;
        UpdateCraftableStatus();
        if(null != fadeGroup)
        {
            if(instantAlpha)
            {
                fadeGroup.alpha = 1.0f;
            }
            else
            {
                // Without instantAlpha the tile becomes visible one frame later.
                StartCoroutine(CoroutineUtility.SimpleWaitFrame(() =>
                {
                    fadeGroup.alpha = 1.0f;
                }));
            }
        }
    }

    public void OnDeactivate()
    {
        GameData.BlockAddedEvent -= OnBlockAddded;
        if(null != fadeGroup)
        {
            fadeGroup.alpha = 0.0f;
        }
    }

    private void OnDestroy()
    {
        GameData.BlockAddedEvent -= OnBlockAddded;
    }

    public void SetBlock(BlockIndex b)
    {
        selectedBlock = b;
        blockImage.sprite = BlockLevelManager.BlockDataDict[b].Icon;
        UpdateCraftableStatus();
    }

    public void OnSelectBlock()
    {
        // The selection is stored globally on FurnaceController, not on this widget.
        FurnaceController.SelectedBlock = this.selectedBlock;
    }

    public void OnBlockAddded(BlockIndex blockIndex, int numOfBlocks)
    {
        UpdateCraftableStatus();
    }

    private void UpdateCraftableStatus()
    {
        if (null != background)
        {
            // Uses the craftable colour when ConvertableQuantity reports more than zero.
            background.color = (FurnaceController.Instance.ConvertableQuantity(selectedBlock) > 0) ? craftableColor : uncraftableColor;
        }
        if(null != countText)
        {
            int inventoryCount = GameData.activeBlockInventory[(int)selectedBlock];
            // n0 formats with group separators and no decimals for the current culture, e.g. 12345
            // as 12,345 in English.
            countText.text = string.Format("{0:n0}", inventoryCount);
        }
        // The localizer wins; the raw enum name is used only when there is no localizer.
        if (null != nameLoc)
        {
            nameLoc.SetTerm(Localizer.GetTermKey(selectedBlock));
        }
        else if(null != nameText)
        {
            nameText.text = selectedBlock.ToString();
        }
    }
}
