using System;
using UnityEngine;

/// <summary>
/// The arrow under a tabbed screen's tab bar that moves to the chosen tab.
/// </summary>
public class UITabArrowIndicator : MonoBehaviour
{
    [Serializable]
    public class TabTargetData
    {
        public RectTransform moveTarget;
    }

    public TabTargetData[] tabTargetData;

    public void Init()
    {
        throw new NotImplementedException();
    }

    public void SelectTargetIndex(int p_index)
    {
        throw new NotImplementedException();
    }
}
