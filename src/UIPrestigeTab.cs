/*
 * Shows whether a prestige is available, with a cycling corner-frame animation while it is, and
 * runs the prestige sequence once the player confirms. The sequence chains callbacks: clear the
 * map, return to the root screen, spin the pickaxe, play the prestige effect, then execute the
 * prestige.
 */
using I2.Loc;
using M8;
using UnityEngine;
using UnityEngine.UI;

public class UIPrestigeTab : UISubcanvas {

    public GameObject LowerUnavail;
    public GameObject LowerAvail;
    public LocalizationParamsManager PrestigeCountLocParam;
    public Localize ReqTextLoc;

    public UITriggerButton mapButton;

    //animation
    public Image[] EndFrameCorners;
    public Sprite EndFrameEmpty;
    public Sprite[] EndFrameAnimtions;
    /// <summary>
    /// Timer name shared by Activate and Deactivate, so both refer to the same timer.
    /// </summary>
    private const string aniTimerName = "EndFrameAnimation";

    private bool m_Animating = false;
    private int m_aniFrame = 0;

    protected override void Activate()
    {
        base.Activate();

        string reasonString;
        bool canPrestige = PrestigeController.CanPrestige(out reasonString);
        LowerUnavail.SetActive(!canPrestige);
        LowerAvail.SetActive(canPrestige);
        ReqTextLoc.SetTerm(reasonString);

        // Corners are reset to the empty sprite only when an earlier activation left the animation
        // on and prestige is no longer possible.
        if (m_Animating && !canPrestige)
        {
            // cancel animation
            m_Animating = false;
            foreach (Image img in EndFrameCorners)
            {
                img.sprite = EndFrameEmpty;
            }
        }
        else if (canPrestige)
        {
            // start animation
            m_Animating = true;

            // Starts a timer that calls EndFrameAnimation; Deactivate stops it, so a running timer
            // never outlives the tab.
            TimerController.AddStartTimer(aniTimerName, 0, 0.15f, true, EndFrameAnimation);
        }

        if (PrestigeController.Level >= 1)
        {
            // Shows the next prestige number, e.g. Level 2 displays 3; at Level 0 the parameter is
            // left untouched.
            PrestigeCountLocParam.SetParameterValue(Localizer.NUM_KEY, (PrestigeController.Level + 1).ToString());
        }
    }

    protected override void Deactivate()
    {
        base.Deactivate();

        TimerController.StopAndUnsubscribe(aniTimerName, EndFrameAnimation);
    }

    private void EndFrameAnimation()
    {
        if (m_Animating)
        {
            // The frame is advanced before use, so with 4 sprites the corners show frames 1, 2, 3,
            // 0, 1 and so on.
            ++m_aniFrame;
            if (m_aniFrame >= EndFrameAnimtions.Length)
            {
                m_aniFrame = 0;
            }

            foreach (Image img in EndFrameCorners)
            {
                img.sprite = EndFrameAnimtions[m_aniFrame];
            }
        }
    }

    public void OnPrestigeClick()
    {
        string reasonString;
        // Checked again at click time, since the result shown on Activate can go stale.
        var canPrestige = PrestigeController.CanPrestige(out reasonString);

        if (!canPrestige)
        {
            ResourceManager.PopupViewController.ShowPopup(new FlybyPopup("Cannot Prestige", reasonString, 2.5f));
            UIScreenManager.Instance.BackToRoot();
            return;
        }

        ShowPrestigeConfirm();
    }

    public void OnUnavailableClick()
    {
        AudioManager.Play(ResourceManager.AudioLabel.GenericError);
    }

    public void ShowPrestigeConfirm()
    {
        UISimplePopup.CreatePopup_TwoButton("UI_POPUP/PRESTIGE_READY_TITLE", "UI_POPUP/PRESTIGE_READY_BODY", false, PrestigeConfirmed);
    }

    public void PrestigeConfirmed()
    {
        // clear map
        mapButton.TriggerInvoke();

        UIScreenManager.Instance.BackToRoot();

        // pickaxe animation
        PickaxeScript.Instance.PrestigeSpin(PickaxeAnimationComplete);
    }

    private void PickaxeAnimationComplete()
    {
        // show prestige animation
        var effectObject = Instantiate(Resources.Load("Prefabs/Biomes/PrestigeEffect")) as GameObject;
        var prestigeEffect = effectObject.GetComponent<PrestigeEffectScript>();

        if (prestigeEffect != null)
        {
            prestigeEffect.callback = PrestigeAnimationsComplete;
        }
        else
        {
            // Fallback when the effect has no PrestigeEffectScript: the prestige runs after 2
            // seconds. Invoke finds the method by its name string, so renaming
            // PrestigeAnimationsComplete breaks this path.
            Invoke("PrestigeAnimationsComplete", 2);
        }
    }

    private void PrestigeAnimationsComplete()
    {
        PrestigeController.ExecutePrestige();
    }
}
