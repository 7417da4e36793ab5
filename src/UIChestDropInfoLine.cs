/*
 * Fills one line of a chest's drop table for a given chest size, reading that size's ChestDropData
 * from GameBalance. Each line has a fixed drop type: block types show a min-max amount, and the
 * other types show a coloured chance label. A line hides itself when its amount or chance is
 * empty, and it can also hide in favour of a visible guarantee line.
 */
using I2.Loc;
using M8;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIChestDropInfoLine : MonoBehaviour
{
    public bool IsInGuaranteeArea;
    public ChestDrops.DropType dropType;
    public Image icon = null;
    public TextMeshProUGUI textComponent;

    public void DisableView()
    {
        gameObject.SetActive(false);
    }

    public void UpdateView(ChestSize p_size)
    {
        ChestDropData chestDropData = GameBalance.gameBalance.ChestDef.ChestDropsBySize[p_size];

        this.textComponent.color = Color.white;
        switch (this.dropType)
        {
            case ChestDrops.DropType.Block:
                // Amounts are the overall drop bounds times the per-rarity bounds; e.g. drop min 3
                // and common min 2 give 6, and drop max 5 and common max 4 give 20, shown as 6-20.
                int blockCommonMin = chestDropData.BLOCK_DROP_MIN * chestDropData.BLOCK_COMMON_MIN;
                int blockCommonMax = chestDropData.BLOCK_DROP_MAX * chestDropData.BLOCK_COMMON_MAX;
                SetForRange(blockCommonMin, blockCommonMax);
                break;

            case ChestDrops.DropType.RareBlock:
                int blockRareMin = chestDropData.BLOCK_DROP_MIN * chestDropData.BLOCK_RARE_MIN;
                int blockRareMax = chestDropData.BLOCK_DROP_MAX * chestDropData.BLOCK_RARE_MAX;
                SetForRange(blockRareMin, blockRareMax, GetRichTextPredicate(Rarity.Rare));
                break;

            case ChestDrops.DropType.Ability:
                SetForChance(chestDropData.ABILITY_UI_CHANCE);
                break;

            case ChestDrops.DropType.Artifact:
                SetForChance(chestDropData.ARTIFACT_UI_CHANCE);
                break;

            case ChestDrops.DropType.SpecificBlock:
                // The icon changes only when the chance is not Zero; otherwise SetForChance hides
                // the line.
                if (chestDropData.SPECIFIC_UI_CHANCE != UIDropChance.Zero)
                {
                    icon.sprite = BlockLevelManager.BlockDataDict[(BlockIndex)chestDropData.SPECIFIC_BLOCK_DISPLAY_INDEX].Icon;
                }
                SetForChance(chestDropData.SPECIFIC_UI_CHANCE);
                break;

            case ChestDrops.DropType.SeasonalItem:

                // Seasonal 
                if (chestDropData.SEASONAL_UI_CHANCE != UIDropChance.Zero && chestDropData.SEASONAL_GEAR_DATA.Length > 0)
                {
                    // The first seasonal gear entry supplies the icon, as either an item image or
                    // a treasure image.
                    icon.sprite = chestDropData.SEASONAL_GEAR_DATA[0].isItem ? SeasonalGear.GetItemImg(chestDropData.SEASONAL_GEAR_DATA[0].itemEnum) : SeasonalGear.GetTreasureImg(chestDropData.SEASONAL_GEAR_DATA[0].treasureEnum);
                }
                SetForChance(chestDropData.SEASONAL_UI_CHANCE);
                break;

            case ChestDrops.DropType.SeasonalSpecial:
                SetForChance(chestDropData.SEASONAL_SPECIAL_UI_CHANCE);
                break;
            
            case ChestDrops.DropType.Pickaxe:
                SetForChance(chestDropData.PICKAXE_UI_CHANCE);
                break;

            case ChestDrops.DropType.Runic:
                // Runic drops show only for free chests; other sizes hide the line.
                if(ChestController.IsFreeChest(p_size) == false)
                {
                    DisableView();
                }
                else
                {
                    SetForChance(chestDropData.RUNIC_UI_CHANCE);
                }
                break;
        }
    }


    public void UpdateMaybeViewBasedOnGuarantee(ChestSize p_size, UIChestDropInfoLine guaranteeLine)
    {
        // A visible guarantee line hides this one; otherwise this line refreshes normally.
        if (guaranteeLine.isActiveAndEnabled)
        {
            DisableView();
        }
        else
        {
            UpdateView(p_size);
        }
    }

    private void SetForValue(int p_value, string p_predicate = "")
    {
        // Shown only for positive values; SetActive is called only when the state changes.
        if (base.gameObject.activeSelf != p_value > 0)
        {
            base.gameObject.SetActive(p_value > 0);
        }

        textComponent.text = p_value + p_predicate;
    }

    private void SetForRange(int min, int max, string predicate = "")
    {
        // A line hides when both bounds are zero or when they are equal; e.g. 5-5 hides and 0-4
        // shows.
        bool isHidden = ((min == 0) && (max == 0)) || (min == max);
        if (!isHidden != gameObject.activeSelf)
        {
            gameObject.SetActive(!isHidden);
        }

        string valueDisplay = min + "-" + max;
        // When both bounds are negative, only the predicate text remains.
        if(max < 0 && min < 0)
        {
            valueDisplay = string.Empty;
        }
        textComponent.text = valueDisplay + predicate;
    }


    private string GetRichTextPredicate(Rarity r)
    {
        Color rareColor = ResourceManager.GetColorForRarity(r);
        // Gives RGBA hex without the leading #, e.g. FF0000FF for opaque red.
        string htmlColor = ColorUtility.ToHtmlStringRGBA(rareColor);
        return " <color=#" + htmlColor + ">" + Localizer.GetLocalString(r) + "</color>";
    }

    private void SetForChance(UIDropChance chance)
    {
        if (chance == UIDropChance.Zero)
        {
            DisableView();
            return;
        }
        gameObject.SetActive(true);

        string col = string.Empty;
        // A chance with no case here leaves the colour empty.
        switch (chance)
        {
            case UIDropChance.Low:
                col = ResourceManager.chanceLow;
                break;
            case UIDropChance.Mid:
                col = ResourceManager.chanceMid;
                break;
            case UIDropChance.Mid2:
                col = ResourceManager.chanceMid2;
                break;
            case UIDropChance.High:
                col = ResourceManager.chanceHigh;
                break;
            case UIDropChance.Highest:
                col = ResourceManager.chanceHighest;
                break;
        }

        textComponent.text = "<color=" + col + ">" + Localizer.GetLocalString(chance) + "</color> %";

    }

}
