using System;
using UnityEngine;

/// <summary>
/// The active pickaxe's game object: switches it when the pickaxe changes and turns phone swings
/// (acceleration past a threshold) into hits.
/// </summary>
public class PickaxeGO_Controller : MonoBehaviour
{
    public static float AccelFilterValue;
    public static float AccelImpactMin;

    public static event Action PickaxeChange;

    public static void setActivePickaxe(Pickaxe pickaxe, bool playAnimation = true, bool isReset = false, bool skipSave = false)
    {
        throw new NotImplementedException();
    }
}
