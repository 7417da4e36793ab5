/// <summary>
/// What the daily reward screen shows: the boxes, the streak to commit on collect and the reset timer.
/// </summary>
public class DailyRewardData
{
    public bool hasReward;
    public int changedDayOfYear;
    public int changedDaysRewardedStreak;
    public int changedmaxRewardStreak;
    public DailyRewardsGUI.DayRewardBox[] dayBoxes;
    public bool roughEstimate;
    public bool resetInLessThanHour;
    public int hoursRemaining;
    public int rewardIndex;
    public bool spinnerEnabled;
}
