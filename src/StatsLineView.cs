using System;
using UnityEngine;

/// <summary>
/// The row that shows one StatLine of the statistics list; OnViewChanged tells the list its size
/// changed.
/// </summary>
public class StatsLineView : MonoBehaviour
{
    public StatisticsScrollView.StatLine statLine;

    public event Action OnViewChanged;

    public void Init()
    {
        throw new NotImplementedException();
    }
}
