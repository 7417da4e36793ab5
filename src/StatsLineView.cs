using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The row that shows one StatLine of the statistics list; OnViewChanged tells the list its size
/// changed.
/// </summary>
public class StatsLineView : MonoBehaviour
{
    public StatisticsScrollView.StatLine statLine;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI valueText;

    public event Action OnViewChanged;

    public void Init()
    {
        titleText.text = statLine.title;
        valueText.text = statLine.value;
    }

    /// <summary>
    /// Shows the line's new value; a value of another length resizes the row.
    /// </summary>
    void Update()
    {
        if (valueText.text != statLine.value)
        {
            bool resized = valueText.text.Length != statLine.value.Length;
            valueText.text = statLine.value;
            if (resized && OnViewChanged != null)
            {
                OnViewChanged();
            }
        }
    }
}
