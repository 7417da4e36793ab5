using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One skill tree page of the skill tab, with a button per skill.
/// </summary>
public class UISkillTree : MonoBehaviour
{
    public void Activate()
    {
        throw new NotImplementedException();
    }

    public void Deactivate()
    {
        throw new NotImplementedException();
    }

    public Button GetTopMiddleSkillButton()
    {
        throw new NotImplementedException();
    }
}
