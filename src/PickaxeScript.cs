using UnityEngine;
using System;

/// <summary>
/// The pickaxe on screen: plays its spin animations for upgrades, unlocks and prestige. An unlock
/// spins the old pickaxe out and equips the new one.
/// </summary>
public class PickaxeScript : MonoBehaviour
{
    private const float SPIN_TIME = 0.5f;

    private static PickaxeScript _instance = null;
    public static PickaxeScript Instance { get { return _instance; } }

    void Awake()
    {
        _instance = this;
    }

    public void UpgradeSpin()
    {
        Spin(1, null);
    }

    public void UnlockSpinOut(Pickaxe newPick)
    {
        LeanTween.scale(gameObject, Vector3.zero, SPIN_TIME);
        Spin(1, () =>
        {
            PickaxeGO_Controller.setActivePickaxe(newPick, false);
            LeanTween.scale(gameObject, Vector3.one, SPIN_TIME);
        });
    }

    public void PrestigeSpin(Action onComplete)
    {
        Spin(3, onComplete);
    }

    private void Spin(int p_turns, Action p_onComplete)
    {
        LeanTween.rotate(gameObject, new Vector3(0f, 0f, 360f * p_turns), SPIN_TIME * p_turns).setOnComplete(() =>
        {
            transform.rotation = Quaternion.identity;
            if (p_onComplete != null)
            {
                p_onComplete();
            }
        });
    }
}
