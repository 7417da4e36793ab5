using System.Collections.Generic;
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

    public static Rect MainGUIArea = new Rect(0f, 0f, Screen.width, Screen.height);

    private static readonly HashSet<GUIState> s_states = new HashSet<GUIState>();

    public bool ppsMultiplierEnabled;
    public float GlowAlphaLerp;

    void Update()
    {
        GUIextensions.CheckScreenChange();
        MainGUIArea = new Rect(0f, 0f, Screen.width, Screen.height);
        // Glowing items pulse their alpha between 0 and 1 once a second.
        GlowAlphaLerp = Mathf.PingPong(Time.time, 1f);
    }

    public static void ClearGUIState()
    {
        s_states.Clear();
    }

    public static void ToggleGUIState(GUIState p_state, bool p_isOn)
    {
        if (p_isOn)
        {
            s_states.Add(p_state);
        }
        else
        {
            s_states.Remove(p_state);
        }
    }

    public bool isDefaultGUI()
    {
        return s_states.Count == 0;
    }

    public void returnToDefaultGUI()
    {
        ClearGUIState();
    }

    public void signalResetScrollViews()
    {
        // The menus' scroll views are uGUI screens now, made fresh from their templates when shown:
        // this layer keeps no scroll position to reset.
    }
}
