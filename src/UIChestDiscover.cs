using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD panel that shows chest discovery progress; it slides open and closed with Show and Hide.
/// </summary>
public class UIChestDiscover : MonoBehaviour
{
    private static UIChestDiscover _instance = null;
    public static UIChestDiscover Instance { get { return _instance; } }

    public Image spinArrow;

    public bool m_shown;

    void Awake()
    {
        _instance = this;
    }

    public void Show()
    {
        throw new NotImplementedException();
    }

    public void Hide()
    {
        throw new NotImplementedException();
    }
}
