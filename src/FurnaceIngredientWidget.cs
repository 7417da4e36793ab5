using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one recipe ingredient of the furnace tab, scaled by the batch size, or an empty slot.
/// </summary>
public class FurnaceIngredientWidget : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI countText;
    public Sprite emptySprite;

    /// <summary>
    /// The count turns red when the inventory holds fewer than the batch needs.
    /// </summary>
    public void SetRecipe(FurnaceRecipeComponent ingredient, int multiplier)
    {
        int needed = ingredient.count * multiplier;
        icon.sprite = BlockLevelManager.BlockDataDict[ingredient.block].Icon;
        countText.text = needed.ToString();
        countText.color = GameData.activeBlockInventory[(int)ingredient.block] >= needed ? Color.white : Color.red;
    }

    public void SetEmpty()
    {
        icon.sprite = emptySprite;
        countText.text = string.Empty;
    }
}
