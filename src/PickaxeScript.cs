using UnityEngine;
using System;

/// <summary>
/// The pickaxe on screen: plays its spin animations for upgrades, unlocks and prestige.
/// </summary>
public class PickaxeScript : MonoBehaviour
{
    private static PickaxeScript _instance = null;
    public static PickaxeScript Instance { get { return _instance; } }

    void Awake()
    {
        _instance = this;
    }

    public void UpgradeSpin()
    {
        throw new NotImplementedException();
    }

    public void UnlockSpinOut(Pickaxe newPick)
    {
        throw new NotImplementedException();
    }

    public void PrestigeSpin(Action onComplete)
    {
        throw new NotImplementedException();
    }
}
