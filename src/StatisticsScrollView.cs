using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The statistics list: one StatLine per record or stat shown, refreshed from the game's data.
/// </summary>
public class StatisticsScrollView
{
    public class StatLine
    {
    }

    public List<StatLine> statLines = new List<StatLine>();

    public StatisticsScrollView(Rect area, int startIndex)
    {
        throw new NotImplementedException();
    }

    public void updateData()
    {
        throw new NotImplementedException();
    }

    public void updateStatsData()
    {
        throw new NotImplementedException();
    }
}
