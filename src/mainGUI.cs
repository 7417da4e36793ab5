using System;
using UnityEngine;

/// <summary>
/// The main IMGUI layer: its screen area and state machine (static), and the scene instance that
/// ResourceManager.mainGUI points at.
/// </summary>
public class mainGUI : MonoBehaviour
{
    public enum GUIState
    {
        IdleReward
    }

    public static Rect MainGUIArea;

    public bool ppsMultiplierEnabled;
    public float GlowAlphaLerp;

    public static void ClearGUIState()
    {
        throw new NotImplementedException();
    }

    public static void ToggleGUIState(GUIState p_state, bool p_isOn)
    {
        throw new NotImplementedException();
    }

    public bool isDefaultGUI()
    {
        throw new NotImplementedException();
    }

    public void returnToDefaultGUI()
    {
        throw new NotImplementedException();
    }

    public void signalResetScrollViews()
    {
        throw new NotImplementedException();
    }
}
