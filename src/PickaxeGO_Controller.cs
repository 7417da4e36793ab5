using System;
using UnityEngine;

/// <summary>
/// The active pickaxe's game object: switches it when the pickaxe changes and turns phone swings
/// (acceleration past a threshold) into hits.
/// </summary>
public class PickaxeGO_Controller : MonoBehaviour
{
    // After a swing, the next counts only this many seconds later, so one shake is one swing.
    private const float SWING_COOLDOWN = 0.3f;

    private static PickaxeGO_Controller _instance = null;

    public static float AccelFilterValue;
    public static float AccelImpactMin;

    public static event Action PickaxeChange;

    public SpriteRenderer pickaxeRenderer;

    private Vector3 m_filteredAccel;
    private float m_lastSwingTime = -SWING_COOLDOWN;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        m_filteredAccel = Input.acceleration;
        ShowPickaxe(false);
    }

    /// <summary>
    /// A swing is an acceleration that leaves its low-pass filtered value (the phone's rest) by
    /// more than AccelImpactMin.
    /// </summary>
    void Update()
    {
        Vector3 accel = Input.acceleration;
        m_filteredAccel = Vector3.Lerp(m_filteredAccel, accel, AccelFilterValue);
        if ((accel - m_filteredAccel).magnitude > AccelImpactMin && Time.time - m_lastSwingTime > SWING_COOLDOWN)
        {
            m_lastSwingTime = Time.time;
            GameData.truePick();
        }
    }

    /// <summary>
    /// The main scene's tap surface: a tap on the block.
    /// </summary>
    public void OnScreenTap()
    {
        GameData.touchPick();
    }

    private void ShowPickaxe(bool playAnimation)
    {
        pickaxeRenderer.sprite = PickaxeController.GetPickaxeSprite(PickaxeController.ActivePickaxe);
        if (playAnimation)
        {
            pickaxeRenderer.transform.localScale = Vector3.zero;
            LeanTween.scale(pickaxeRenderer.gameObject, Vector3.one, 0.3f);
        }
    }

    /// <summary>
    /// A reset puts the pickaxe back without telling PickaxeChange listeners.
    /// </summary>
    public static void setActivePickaxe(Pickaxe pickaxe, bool playAnimation = true, bool isReset = false, bool skipSave = false)
    {
        PickaxeController.ActivePickaxe = pickaxe;
        if (_instance != null)
        {
            _instance.ShowPickaxe(playAnimation);
        }
        if (!isReset)
        {
            PickaxeChange?.Invoke();
        }
        if (!skipSave)
        {
            PFCloudSave.AttemptSave();
        }
    }
}
