using UnityEngine;

/// <summary>
/// uGUI screen holding the buttons of the equipped abilities.
/// </summary>
public class UIAbilityScreen : UIScreenManager.UIScreen
{
    private static UIAbilityScreen _instance = null;
    public static UIAbilityScreen Instance { get { return _instance; } }

    public UIAbilityButton[] abilitybuttons;

    void Awake()
    {
        _instance = this;
    }
}
