/*
 * Tab window that shows one child tab at a time, chosen by index from code, the arrow indicator or
 * swipes, and remembers the last choice in m_lastIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITabbedWindow : UIScreenManager.UIScreen 
{
    public UITabArrowIndicator arrowController;
    public GameObject[] tabChildren;
    private bool m_firstShow;
    public int m_lastIndex;

    public override void Show() { 
        base.Show();
        arrowController.Init();

        // Only the first show resets to tab 0; later shows keep whichever tab was last active.
        if (!m_firstShow)
        {
            for (int i = 0; i < tabChildren.Length; i++)
                ToggleWindowActive(i, i == 0);
            m_firstShow = true;
        }
    }

    public void ShowTabIndex(int p_index)
    {
        // An out-of-range index leaves the tabs unchanged but is still sent to the arrow
        // controller, stored and answered with the click sound.
        if (p_index >= 0 && p_index < tabChildren.Length)
        {
            for (int i = 0; i < tabChildren.Length; i++)
                ToggleWindowActive(i, i == p_index);
        }
        arrowController.SelectTargetIndex(p_index);
        m_lastIndex = p_index;
        AudioManager.Play(ResourceManager.AudioLabel.TabSmallClick);
    }

    public void ShowLastIndex() {
        // In landscape the tab switch waits one frame.
        if (GUIextensions.IsLandscape) {
            StartCoroutine(CoroutineUtility.SimpleWaitFrame(() => {
                ShowTabIndex(m_lastIndex);
            }));
        } else {
            ShowTabIndex(m_lastIndex);
        }
    }

    public override void HandleTouchSwipe(int p_direction = 0)
    {
        base.HandleTouchSwipe(p_direction);

        // A swipe shifts the index by p_direction, e.g. from tab 1 with -1 to tab 0, and switches
        // only if the arrow controller has an entry there whose target is active in the hierarchy.
        int newIndex = m_lastIndex + p_direction;
        newIndex =  Mathf.Clamp(newIndex, 0, tabChildren.Length);
        if (newIndex != m_lastIndex)
        {
            bool swipeTarget = newIndex < arrowController.tabTargetData.Length &&  arrowController.tabTargetData[newIndex].moveTarget.gameObject.activeInHierarchy;
           

            if (swipeTarget)
                ShowTabIndex(newIndex);
        }
    }

    private void ToggleWindowActive(int p_index, bool p_active)
    {
        if (p_index >= 0 && p_index < tabChildren.Length)
        {
            GameObject tabObj = tabChildren[p_index];
            // Tabs with a UISubcanvas are switched through SetActiveState; plain objects fall back
            // to SetActive.
            UISubcanvas canv = tabObj.GetComponent<UISubcanvas>();
            if (null != canv)
                canv.SetActiveState(p_active);
            else
                tabObj.SetActive(p_active);
        }
    }

}
