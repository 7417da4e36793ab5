/*
 * Runs popups in two tiers: a first-in-first-out queue in which only m_current is open, and
 * overlays that open at once and may be open together. Each OnGUI pass draws the overlays and then
 * the current popup. A popup that sets popUpComplete while drawing is closed in that same pass.
 * Closing the current popup opens the next queued one. Every opening goes through Open (jingle and
 * intro tween) and every closing through Close (Cleanup).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Shows the IMGUI popups (PopupView) one after another, each after the one before completes;
/// a popup shown "now" is drawn at once over the others. Popups are drawn from OnGUI.
/// </summary>
public class PopupViewController : MonoBehaviour
{
    private const float INTRO_TIME = 0.3f;

    /// <summary>
    /// Waiting popups in arrival order. The list holds entries only while m_current is set, because
    /// each add and each close of the current popup is followed by OpenNext.
    /// </summary>
    private readonly List<PopupView> m_queue = new List<PopupView>();
    /// <summary>
    /// Popups opened with p_showNow. They never become m_current and do not hold back the queue.
    /// </summary>
    private readonly List<PopupView> m_overlays = new List<PopupView>();
    private PopupView m_current;

    public void ShowPopup(PopupView p_popup, bool p_showNow = false)
    {
        if (p_showNow)
        {
            m_overlays.Add(p_popup);
            Open(p_popup);
        }
        else
        {
            m_queue.Add(p_popup);
            OpenNext();
        }
    }

    public void ShowPopupAfterDelay(PopupView p_popup, float p_delay)
    {
        StartCoroutine(ShowAfterDelay(p_popup, p_delay));
    }

    private IEnumerator ShowAfterDelay(PopupView p_popup, float p_delay)
    {
        yield return new WaitForSeconds(p_delay);
        // After the wait the popup joins the queue like any other, so it may still wait behind
        // m_current.
        ShowPopup(p_popup);
    }

    public void ClearPopupType(Type p_type)
    {
        // Matching is by exact type, so subclasses of p_type stay. Queued popups were never
        // opened, so they are dropped without Cleanup.
        m_queue.RemoveAll(p => p.GetType() == p_type);
        // Iterates a copy because Close removes from m_overlays, which would break a foreach over
        // the live list.
        foreach (PopupView popup in m_overlays.ToArray())
        {
            if (popup.GetType() == p_type)
            {
                Close(popup);
            }
        }
        if (null != m_current && m_current.GetType() == p_type)
        {
            // Closing the current popup opens the next queued one, and the queue has already been
            // stripped of p_type.
            Close(m_current);
        }
    }

    public Type CurrentPopupType()
    {
        // Overlays are not reported: with only overlays open this returns null while PopupActive
        // is true.
        return null != m_current ? m_current.GetType() : null;
    }

    public bool PopupActive()
    {
        return null != m_current || m_overlays.Count > 0;
    }

    /// <summary>
    /// Tells the purchase popup (shown or waiting) how the purchase ended; with none open, the
    /// outcome shows only through what the purchase itself does.
    /// </summary>
    public void SignalPurchasePopup(PurchasePopup.PurchasePopupStates p_state)
    {
        // Search order is the current popup, then the first overlay, then the first queued one;
        // only one popup receives the state.
        PurchasePopup popup = (m_current as PurchasePopup) ?? (m_overlays.Find(p => p is PurchasePopup) ?? m_queue.Find(p => p is PurchasePopup)) as PurchasePopup;
        if (null != popup)
        {
            popup.SetState(p_state);
        }
    }

    public void SignalPurchasePopup(PurchaseFailureReason p_reason)
    {
        SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Failed);
    }

    void OnGUI()
    {
        // Copy again, because Draw may close an overlay in the middle of the loop.
        foreach (PopupView popup in m_overlays.ToArray())
        {
            Draw(popup);
        }
        if (null != m_current)
        {
            Draw(m_current);
        }
    }

    private void Draw(PopupView p_popup)
    {
        p_popup.DrawView();
        // Completion is checked straight after drawing, so the popup closes in the same pass in
        // which it sets the flag.
        if (p_popup.popUpComplete)
        {
            Close(p_popup);
        }
    }

    private void OpenNext()
    {
        if (null != m_current || m_queue.Count == 0)
        {
            return;
        }
        m_current = m_queue[0];
        m_queue.RemoveAt(0);
        Open(m_current);
    }

    private void Open(PopupView p_popup)
    {
        AudioManager.Play(p_popup.popupJingle);
        // Popups without animation rects just appear; their jingle has already played.
        if (null == p_popup.animationRects)
        {
            return;
        }
        foreach (LTRect rect in p_popup.animationRects)
        {
            rect.alpha = 0f;
            Vector2 target = new Vector2(rect.x, rect.y);
            // Each rect starts animationDistance lower (GUI y grows downward) and is tweened back
            // to its own spot while it fades in. For example, y 350 with a distance of 100 starts
            // at 450 and rises to 350 over INTRO_TIME.
            rect.y += p_popup.animationDistance;
            LeanTween.alpha(rect, 1f, INTRO_TIME);
            LeanTween.move(rect, target, INTRO_TIME);
        }
    }

    private void Close(PopupView p_popup)
    {
        p_popup.Cleanup();
        // This is a no-op for the current popup, which is never in m_overlays.
        m_overlays.Remove(p_popup);
        if (p_popup == m_current)
        {
            m_current = null;
            OpenNext();
        }
    }
}
