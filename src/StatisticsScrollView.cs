using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The statistics list: one StatLine per record or stat shown, refreshed from the game's data.
/// </summary>
public class StatisticsScrollView
{
    public class StatLine
    {
        public Record record;
        public string title;
        public string value;

        /// <summary>
        /// A record is kept as an int or a double, and reads as 0 as the other.
        /// </summary>
        public void Refresh()
        {
            double count = RecordsController.GetIntRecord(record) + RecordsController.GetDoubleRecord(record);
            value = GUIUtil.SuffixifyDoubleWithComma(System.Math.Floor(count));
        }
    }

    // The records shown, in order; the first LIVE_LINES grow while mining.
    private const int LIVE_LINES = 6;
    private static readonly Record[] s_records =
    {
        Record.LifetimePicks, Record.LifetimeTouches, Record.LifetimeTrueSwings, Record.LifetimeCriticals,
        Record.LifetimeBlocks, Record.LifetimeBlocksBroken, Record.PickaxePowerUses, Record.ChestsOpened,
        Record.EnderChestsOpened, Record.FurnaceCrafts, Record.FurnaceDupes, Record.LifetimeRunic,
        Record.EnderPearlsEarned, Record.ArtifactDustEarned, Record.MobCreepWins, Record.MobCreepChestWins,
        Record.MobTumbleweedWins, Record.MobOcelotWins, Record.MobStarfishWins, Record.MobGuardianWins,
        Record.MobAsteroidWins, Record.BunnyBossWins, Record.GlassPicksBroken
    };

    public List<StatLine> statLines = new List<StatLine>();

    /// <summary>
    /// The area placed the list when it was drawn in IMGUI; the rows now lay themselves out.
    /// startIndex skips the first records.
    /// </summary>
    public StatisticsScrollView(Rect area, int startIndex)
    {
        foreach (Record record in s_records.Skip(startIndex))
        {
            statLines.Add(new StatLine { record = record, title = Localizer.GetLocalString(record) });
        }
        updateData();
    }

    public void updateData()
    {
        foreach (StatLine line in statLines)
        {
            line.Refresh();
        }
    }

    /// <summary>
    /// Every frame: only the lines that grow while mining.
    /// </summary>
    public void updateStatsData()
    {
        foreach (StatLine line in statLines.Where(l => System.Array.IndexOf(s_records, l.record) < LIVE_LINES))
        {
            line.Refresh();
        }
    }
}
