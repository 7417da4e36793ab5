using System;
using UnityEngine;

/// <summary>
/// The arrow under a tabbed screen's tab bar that moves to the chosen tab.
/// </summary>
public class UITabArrowIndicator : MonoBehaviour
{
    private const float MOVE_TIME = 0.15f;

    [Serializable]
    public class TabTargetData
    {
        public RectTransform moveTarget;
    }

    public TabTargetData[] tabTargetData = new TabTargetData[0];

    private int m_index;
    private int? m_tweenId;

    /// <summary>
    /// Puts the arrow straight under the tab it last marked, as the window shows.
    /// </summary>
    public void Init()
    {
        Cancel();
        if (m_index < tabTargetData.Length)
        {
            transform.position = Target(m_index);
        }
    }

    /// <summary>
    /// Slides the arrow under that tab; an index with no tab leaves it where it is.
    /// </summary>
    public void SelectTargetIndex(int p_index)
    {
        if (p_index < 0 || p_index >= tabTargetData.Length)
        {
            return;
        }
        Cancel();
        m_index = p_index;
        m_tweenId = LeanTween.move(gameObject, Target(p_index), MOVE_TIME).uniqueId;
    }

    private Vector3 Target(int p_index)
    {
        return new Vector3(tabTargetData[p_index].moveTarget.position.x, transform.position.y, transform.position.z);
    }

    private void Cancel()
    {
        if (null != m_tweenId)
        {
            LeanTween.cancel(m_tweenId.Value);
            m_tweenId = null;
        }
    }
}
