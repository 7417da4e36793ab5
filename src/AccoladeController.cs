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
}
