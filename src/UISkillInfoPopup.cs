using TMPro;
using UnityEngine.UI;

/// <summary>
/// Popup showing one skill, with the button that spends a point on it; a locked, maxed or
/// unaffordable skill is refused with the error sound.
/// </summary>
public class UISkillInfoPopup : UIScreenManager.UIScreen
{
    public const string PrefabScreenName = "UISkillInfoPopup";

    public Button upgradeButton;
    public I2.Loc.Localize nameLoc;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI statText;

    private SkillType m_skill;

    /// <summary>
    /// A root skill is always available; a child needs every parent unlocked.
    /// </summary>
    public static bool IsSkillAvailable(SkillScriptableObject data)
    {
        if (data.isChild)
        {
            foreach (SkillType parent in data.parents)
            {
                if (!SkillController.IsSkillUnlocked(parent))
                {
                    return false;
                }
            }
        }
        return true;
    }

    public void SetSkill(SkillType skill)
    {
        m_skill = skill;
        UpdateView();
    }

    public void OnUpgradeClick()
    {
        SkillScriptableObject data = SkillController.GetSkillData(m_skill);
        if (IsSkillAvailable(data) && GameData.skillLevels[(int)m_skill] < data.MaxLevel && SkillController.Instance.SpendPointOnSkill(m_skill))
        {
            AudioManager.Play(ResourceManager.AudioLabel.SkillPointUnlock);
            UpdateView();
        }
        else
        {
            AudioManager.Play(ResourceManager.AudioLabel.GenericError);
        }
    }

    private void UpdateView()
    {
        SkillScriptableObject data = SkillController.GetSkillData(m_skill);
        nameLoc.SetTerm(Localizer.GetTermKey(m_skill));
        levelText.text = data.UnlockLevel + "/" + data.MaxLevel;
        statText.text = data.isStatModifier ? data.StatValue().ToString("0.##") : string.Empty;
        upgradeButton.interactable = IsSkillAvailable(data) && GameData.skillPointsPending > 0 && GameData.skillLevels[(int)m_skill] < data.MaxLevel;
    }
}
