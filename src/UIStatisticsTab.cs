/*
 * Statistics tab that builds one pooled StatsLineView per stat line on first activation, refreshes
 * the data on every activation and every frame, and re-runs the UI layout whenever a line reports
 * a change. The layout components stay disabled and are switched on only for a rebuild.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIStatisticsTab : UISubcanvas
{
    public GameObject statLineTemplate;
    public LayoutGroup layout;
    public ContentSizeFitter fitter;
    public CanvasGroup fadeGroup;

    private StatisticsScrollView m_GUIStatScreen;
    private bool m_rebuildLayout;
    
    protected override void Activate() 
    {
        base.Activate();
        // Activate and FirstActivate may run in either order, so both create the scroll view
        // lazily.
        if (m_GUIStatScreen == null) {
            m_GUIStatScreen = new StatisticsScrollView(new Rect (), 0);
        }
        m_GUIStatScreen.updateData();
        fadeGroup.alpha = 0;
        // Alpha starts at 0 and fades in over 0.05 s each time the tab opens.
        LeanTween.alphaCanvas(fadeGroup, 1, 0.05f);
    }

    protected override void FirstActivate() 
    {
        base.FirstActivate();
        if (m_GUIStatScreen == null) {
            m_GUIStatScreen = new StatisticsScrollView(new Rect (), 0);
        }
        // The pool is sized to exactly the number of stat lines, so each line spawns once.
        M8.PoolController.CreatePool ("UIStats").AddType(statLineTemplate.transform, m_GUIStatScreen.statLines.Count, m_GUIStatScreen.statLines.Count, null);
        for (int i = 0; i < m_GUIStatScreen.statLines.Count; i++) {
            var lineTransform = M8.PoolController.Spawn("UIStats", statLineTemplate.name, statLineTemplate.name, layout.transform);
            var lineView = lineTransform.GetComponent<StatsLineView>();
            if (null != lineView) {
                lineView.statLine = m_GUIStatScreen.statLines[i];
                lineView.Init();
                // A line that changes its view sets the rebuild flag for the next Update.
                lineView.OnViewChanged += Layout_OnViewChanged;
            }
        }
        m_rebuildLayout = true;
        Canvas.ForceUpdateCanvases();
        // The first rebuild waits one frame after the canvas update, so the spawned lines are in
        // place before sizing.
        StartCoroutine(CoroutineUtility.SimpleWaitFrame(() => StartCoroutine(WaitRebuildLayout())));
    }

    protected override void Deactivate() 
    {
        base.Deactivate();
    }

    void Layout_OnViewChanged ()
    {
        m_rebuildLayout = true;
    }

    // Update is called once per frame
    void Update() 
    {
        if( isActivated ) 
        {
            // Stats refresh every frame, but only while the tab is active.
            m_GUIStatScreen.updateStatsData();
            if (m_rebuildLayout) {
                StartCoroutine(WaitRebuildLayout());
                m_rebuildLayout = false;
            }
        }
    }

    /// <summary>
    /// The layout group and size fitter run for a single rebuild: they are enabled and forced to
    /// rebuild, then after the end of the frame set back to unconstrained and disabled, so the
    /// layout is not recalculated every frame.
    /// </summary>
    System.Collections.IEnumerator WaitRebuildLayout ()
    {
        layout.enabled = true;
        fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        LayoutRebuilder.ForceRebuildLayoutImmediate(layout.transform as RectTransform);
        yield return new WaitForEndOfFrame();
        fitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
        layout.enabled = false;
    }
}
