using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One skill tree page of the skill tab, with a button per skill; the first button is the tree's
/// root at the top middle. A tap opens the skill's info popup.
/// </summary>
public class UISkillTree : MonoBehaviour
{
    public SkillType[] skills;
    public Button[] skillButtons;

    void Awake()
    {
        for (int i = 0; i < skillButtons.Length; i++)
        {
            SkillType skill = skills[i];
            skillButtons[i].onClick.AddListener(() => ShowSkillInfo(skill));
        }
    }

    public void Activate()
    {
        SkillController.Instance.SkillLevelChanged += OnSkillLevelChanged;
        SkillController.Instance.SkillPointsChanged += Refresh;
        Refresh();
    }

    public void Deactivate()
    {
        if (SkillController.Instance != null)
        {
            SkillController.Instance.SkillLevelChanged -= OnSkillLevelChanged;
            SkillController.Instance.SkillPointsChanged -= Refresh;
        }
    }

    public Button GetTopMiddleSkillButton()
    {
        return skillButtons[0];
    }

    public void ShowSkillInfo(SkillType skill)
    {
        UIScreenManager.Instance.Show(UISkillInfoPopup.PrefabScreenName);
        UIScreenManager.Instance.GetScreenComponent<UISkillInfoPopup>().SetSkill(skill);
    }

    private void OnSkillLevelChanged(SkillType skill)
    {
        Refresh();
    }

    /// <summary>
    /// A skill whose parents are not all unlocked shows dimmed.
    /// </summary>
    private void Refresh()
    {
        for (int i = 0; i < skills.Length; i++)
        {
            SkillScriptableObject data = SkillController.GetSkillData(skills[i]);
            skillButtons[i].interactable = UISkillInfoPopup.IsSkillAvailable(data);
            data.UIDirty = false;
        }
    }
}
