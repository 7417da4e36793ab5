using UnityEngine;

/// <summary>
/// The bunny trophies won by beating mobs; TrophyData is one win's trophy progress for the win
/// modal.
/// </summary>
public static class AccoladeController
{
    public class TrophyData
    {
        public string CurrentTrophyType;
        public string NewTrophyType;
        public Sprite CurrentTrophySprite;
        public Sprite NewTrophySprite;
        public int CurrentTrophyKills;
        public int NewTrophyKills;
        public int PrevTrophyKillTarget;
        public int NextTrophyKillTarget;
        public int NextNextTrophyKillTarget;
        public bool IsNewTrophy;
        public bool IsTrophyMax;
        public bool HasAnotherLevel;
    }

    // The trophies in order and the boss wins each one takes.
    private static readonly string[] s_trophies = { "Rusty", "Bronze", "Silver", "Gold", "Diamond" };
    private static readonly int[] s_killTargets = { 0, 1, 5, 15, 40 };

    /// <summary>
    /// The trophy progress of the boss win just recorded in Record.BunnyBossWins.
    /// </summary>
    public static TrophyData GetTrophyData()
    {
        int kills = RecordsController.GetIntRecord(Record.BunnyBossWins);
        int current = Level(kills - 1);
        int next = Level(kills);
        int last = s_trophies.Length - 1;
        return new TrophyData
        {
            CurrentTrophyType = s_trophies[current],
            NewTrophyType = s_trophies[next],
            CurrentTrophySprite = Resources.Load<Sprite>("Textures/Trophies/" + s_trophies[current]),
            NewTrophySprite = Resources.Load<Sprite>("Textures/Trophies/" + s_trophies[next]),
            CurrentTrophyKills = kills - 1,
            NewTrophyKills = kills,
            PrevTrophyKillTarget = s_killTargets[current],
            NextTrophyKillTarget = s_killTargets[Mathf.Min(current + 1, last)],
            NextNextTrophyKillTarget = s_killTargets[Mathf.Min(next + 1, last)],
            IsNewTrophy = next > current,
            IsTrophyMax = current == last,
            HasAnotherLevel = next < last
        };
    }

    private static int Level(int p_kills)
    {
        int level = 0;
        while (level + 1 < s_killTargets.Length && p_kills >= s_killTargets[level + 1])
        {
            level++;
        }
        return level;
    }
}
