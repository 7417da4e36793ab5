using System;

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

    public static bool DailyRewardActive;
    public static long PFUnix;

    public static void ShowDailyReward()
    {
        throw new NotImplementedException();
    }

    public static void ShowDailyReward(long unixTime, bool fromUI = false)
    {
        throw new NotImplementedException();
    }
}
