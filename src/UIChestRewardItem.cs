/*
 * Fills one reward slot of a chest opening with a block, companion, seasonal item, treasure,
 * pickaxe, seasonal special, artifact or ability. Each setter writes the icon, name and count,
 * switches the glow and new markers, and sets audioLabel, which callers read to pick the sound for
 * that reward.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using static Struts;
using TMPro;

public class UIChestRewardItem : MonoBehaviour
{
    /// <summary>
    /// Only the setters change it, so a slot keeps the last setter's sound.
    /// </summary>
    public ResourceManager.AudioLabel audioLabel { get; private set; }

    public Image icon;
    public TextMeshProUGUI countText;
    public TextMeshProUGUI nameText;
    public GameObject glowRoot;

    public GameObject viewRoot;
    public GameObject isNewRoot;

    private void OnEnable()
    {
        // SetArtifact tints the texts and several setters switch on the glow, so enabling resets
        // both before a slot is reused.
        countText.color = Color.white;
        nameText.color = Color.white;
        glowRoot.SetActive(false);
    }

    public void HideView()
    {
        viewRoot.SetActive(false);
    }

    public void ShowView()
    {
        viewRoot.SetActive(true);
    }

    public void SetForBlockId(BlockIndex id, int p_count, bool p_forceRare = false)
    {
        icon.sprite = BlockLevelManager.BlockDataDict[id].Icon;
        nameText.text = Localizer.GetLocalString(id);
        countText.text = p_count.ToString();

        bool blockIndexIsRare = BlockLevelManager.IsBlockRare(id);
        // The glow shows for rare blocks or when forced, but the sound follows only the block's
        // own rarity.
        glowRoot.SetActive(blockIndexIsRare || p_forceRare);
        isNewRoot.SetActive(false);
        audioLabel = blockIndexIsRare ? ResourceManager.AudioLabel.ChestRareItem : ResourceManager.AudioLabel.ChestItem;
    }

    public void SetCompanion(Struts.PPSCompanion? id)
    {
        countText.text = string.Empty;
        glowRoot.SetActive(false);
        audioLabel = ResourceManager.AudioLabel.ChestItemSpecial;

        // Sprites load from Resources by folder plus the enum name, so the asset name must match
        // the enum value.
        icon.sprite = Resources.Load<Sprite>("Textures/Items/Companions/" + id.ToString());
        nameText.text = Localizer.GetLocalString(id);
        isNewRoot.SetActive(false);
    }

    public void SetItem(SeasonalItem? id)
    {
        countText.text = string.Empty;
        glowRoot.SetActive(false);
        audioLabel = ResourceManager.AudioLabel.ChestItemSpecial;

        icon.sprite = Resources.Load<Sprite>("Textures/Items/Seasonal/" + id.ToString());
        nameText.text = Localizer.GetLocalString(id);
        isNewRoot.SetActive(false);
    }

    public void SetTreasure(Struts.ChestTreasure? id)
    {
        countText.text = string.Empty;
        glowRoot.SetActive(false);
        audioLabel = ResourceManager.AudioLabel.ChestItemSpecial;

        icon.sprite = Resources.Load<Sprite>("Textures/Items/Treasures/" + id.ToString());
        nameText.text = Localizer.GetLocalString(id);
        isNewRoot.SetActive(false);
    }

    public void SetSeasonTreasure(SeasonalTreasure? id)
    {
        countText.text = string.Empty;
        glowRoot.SetActive(false);
        audioLabel = ResourceManager.AudioLabel.ChestItemSpecial;

        icon.sprite = Resources.Load<Sprite>("Textures/Items/Seasonal/" + id.ToString());
        nameText.text = Localizer.GetLocalString(id);
        isNewRoot.SetActive(false);
    }

    public void SetPickaxe(Pickaxe? pickaxe)
    {
        audioLabel = ResourceManager.AudioLabel.ChestItemPickaxe;

        // pickaxe must have a value, because .Value on an empty nullable throws.
        icon.sprite = PickaxeController.GetPickaxeSprite(pickaxe.Value, false, true);

        glowRoot.SetActive(true);
        countText.text = string.Empty;
        nameText.text = Localizer.GetLocalString(pickaxe);

        isNewRoot.SetActive(false);
    }

    public void SetSeasonalSpecial(SeasonalSpecial? id)
    {
        // Only EggBundle is handled; any other value leaves the slot as it was, including its
        // sound.
        if (id == SeasonalSpecial.EggBundle)
        {
            nameText.text = "Egg Bundle";
            countText.text = string.Empty;
            audioLabel = ResourceManager.AudioLabel.ChestRareItem;
            icon.sprite = Resources.Load<Sprite>("Textures/Eggs/EggBundle");
            glowRoot.SetActive(true);
            isNewRoot.SetActive(false);
        }
    }

    public void SetArtifact(ArtifactData artifact)
    {
        icon.sprite = artifact.artifactIcon;
        nameText.text = artifact.artifactName;
        nameText.color = artifact.GetRarityColor();
        // The count shows the artifact's base power with a plus sign, e.g. +3.
        countText.text = "+" + artifact.basePowerLevel.ToString();
        countText.color = artifact.GetRarityColor();
        glowRoot.SetActive(true);
        audioLabel = ResourceManager.AudioLabel.ChestRareItem;
        isNewRoot.SetActive(false);
    }

    public void SetAbility(AbilityType abilityType, int count)
    {
        var ability = AbilityController.AbilityCollection[abilityType];
        // DefaultAbilityIcon is preferred, with AbilityIcon as the fallback.
        if(ability.DefaultAbilityIcon != null)
        {
            icon.sprite = ability.DefaultAbilityIcon;
        }
        else
        {
            icon.sprite = ability.AbilityIcon;
        }
        // An ability counts as new when it is flagged IsNew and its quantity equals count or count
        // plus one; with Quantity 4, counts 4 and 3 mark it new and count 2 does not.
        bool markedAsNew = ability.IsNew && (ability.Quantity - 1 == count || ability.Quantity == count);
        nameText.text = ScriptLocalization.Get(ability.AbilityNameKey);
        countText.text = count.ToString();
        audioLabel = markedAsNew ? ResourceManager.AudioLabel.ChestRareItem : ResourceManager.AudioLabel.ChestItem;
        glowRoot.SetActive(markedAsNew);
        isNewRoot.SetActive(markedAsNew);
    }
}
