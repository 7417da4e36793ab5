using System;
using Fentetix;

/// <summary>
/// Works out the daily reward streak from the server's time and opens the daily reward screen.
/// </summary>
public static class DailyRewardsGUI
{
    /// <summary>
    /// One day's box on the daily reward screen.
    /// </summary>
    public class DayRewardBox
    {
        public string dayTitle;
        public string countText;
        public DailyRewardType rewardType;
        public ChestSize chestRewardSize;
        public bool earned;
        public Action rewardAction;
    }

    public const string ScreenName = "DailyRewards";

    /// <summary>
    /// One week of rewards, repeated while the streak lasts; the mystery block sits where
    /// UIDailyRewards' spinner expects it (the sixth box). Counts are runic for runic days.
    /// </summary>
    private static readonly DailyRewardType[] WeekRewards = { DailyRewardType.Chest, DailyRewardType.Runic, DailyRewardType.Chest, DailyRewardType.EggBundle, DailyRewardType.Runic, DailyRewardType.MysteryBlock, DailyRewardType.Runic };
    private static readonly int[] WeekCounts = { 1, 5, 1, 1, 10, 1, 25 };

    /// <summary>
    /// The server's unix time of the last reply.
    /// </summary>
    public static long PFUnix;

    public static bool DailyRewardActive
    {
        get { return null != UIScreenManager.Instance && null != UIScreenManager.Instance.GetScreenComponent<UIDailyRewards>(); }
    }

    /// <summary>
    /// Asks the server for its time; the reply shows the screen even when today's reward is taken.
    /// </summary>
    public static void ShowDailyReward()
    {
        PFVersionCheck.CheckPFUnixTime(false, true);
    }

    /// <summary>
    /// Shows the screen when a new day (UTC) has come, or always when fromUI. The streak goes on
    /// when yesterday was rewarded and starts again at day 1 otherwise; it is committed on collect.
    /// </summary>
    public static void ShowDailyReward(long unixTime, bool fromUI = false)
    {
        PFUnix = unixTime;
        DateTime now = Common.FromUnixTime(unixTime);
        bool hasReward = now.DayOfYear != GameData.lastDailyDayRewarded;
        if ((!hasReward && !fromUI) || DailyRewardActive)
        {
            return;
        }

        int streak = GameData.daysRewardedStreak;
        if (hasReward)
        {
            streak = GameData.lastDailyDayRewarded == now.AddDays(-1).DayOfYear ? streak + 1 : 1;
        }
        int rewardIndex = (streak - 1) % WeekRewards.Length;
        TimeSpan untilReset = now.Date.AddDays(1) - now;

        DailyRewardData data = new DailyRewardData
        {
            hasReward = hasReward,
            changedDayOfYear = now.DayOfYear,
            changedDaysRewardedStreak = streak,
            changedmaxRewardStreak = Math.Max(GameData.maxRewardStreak, streak),
            dayBoxes = new DayRewardBox[WeekRewards.Length],
            resetInLessThanHour = untilReset.TotalHours < 1,
            hoursRemaining = (int)Math.Ceiling(untilReset.TotalHours),
            rewardIndex = rewardIndex,
            spinnerEnabled = hasReward && WeekRewards[rewardIndex] == DailyRewardType.MysteryBlock
        };

        UIScreenManager.Instance.QueueModal(new UIPopupQueueData(ScreenName, () =>
        {
            UIDailyRewards screen = UIScreenManager.Instance.GetActiveScreenComponent<UIDailyRewards>();
            for (int i = 0; i < WeekRewards.Length; i++)
            {
                data.dayBoxes[i] = new DayRewardBox
                {
                    dayTitle = "Day " + (streak - rewardIndex + i),
                    countText = "x" + WeekCounts[i],
                    rewardType = WeekRewards[i],
                    chestRewardSize = ChestSize.iron,
                    earned = i < rewardIndex || (i == rewardIndex && !hasReward),
                    rewardAction = RewardAction(screen, WeekRewards[i], WeekCounts[i])
                };
            }
            screen.SetData(data);
        }), false);
    }

    /// <summary>
    /// The screen's own reward for the type, reached by message.
    /// </summary>
    private static Action RewardAction(UIDailyRewards p_screen, DailyRewardType p_type, int p_count)
    {
        switch (p_type)
        {
            case DailyRewardType.Chest:
                return () => p_screen.SendMessage("ChestReward");
            case DailyRewardType.Runic:
                return () => p_screen.SendMessage("RunicReward", p_count);
            case DailyRewardType.EggBundle:
                return () => p_screen.SendMessage("EggBundleReward");
            default:
                return () => p_screen.SendMessage("MyseryBlockReward");
        }
    }
}
