/*
 * Social tab that refreshes the share-reward labels and switches between the normal and seasonal
 * bottom rows each time it activates. Its public methods are button handlers. Most return to the
 * root screen and then open achievements, leaderboards, sharing, invites, the about screen, daily
 * rewards or the seasonal popup. The FAQ button asks for confirmation before opening a web page.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class UISocialTab : UISubcanvas
{
    public GameObject[] SharePicksLabel;
    public GameObject[] BottomLayoutNormal;
    public GameObject[] BottomLayoutSeasonal;
    public Image[] achieveImages;
    public Image[] leaderboardImages;
    public Image[] seasonalIcons;
    public I2.Loc.Localize[] seasonalButtonLabels;
    
    private bool m_rewardsClaimed;

    private SpecialEvent seasonToggledOn;

    protected override void Activate()  
    {
        // Both checks run on every activation, so the tab reflects reward and season changes made
        // while it was hidden.
        base.Activate();

        CheckSocialRewards();
        SetupSeasonalBottomRow(GameData.ACTIVE_SEASON);
    }

    protected override void Deactivate() 
    {
        base.Deactivate();
    }

    /// <summary>
    /// Applies one sprite loaded from Resources to every achievement image and another to every
    /// leaderboard image.
    /// </summary>
    public void SetupPlatformSpecificSocialImages() {
        // set vault img
        Sprite vaultImg = Resources.Load<Sprite>("Textures/GUI/achieve-gplay");
        foreach (Image img in achieveImages) {
            img.sprite = vaultImg;
        }

        // set spotlight img
        Sprite spotlightImg = Resources.Load<Sprite>("Textures/GUI/leaderboards-gplay");
        foreach (Image img in leaderboardImages) {
            img.sprite = spotlightImg;
        }
    }

    private void CheckSocialRewards()
    {
        // The share labels stay visible while a share reward can still be claimed and are hidden
        // once it cannot.
        m_rewardsClaimed = !SocialEvent.shareRewardAvailable ();

        for (int i = 0; i < SharePicksLabel.Length; i++) {
            SharePicksLabel [i].SetActive(!m_rewardsClaimed);
        }
    }

    /// <summary>
    /// Terms and icons are rewritten only when a non-None season differs from seasonToggledOn;
    /// going back to None leaves them as they were.
    /// </summary>
    private void SetupSeasonalBottomRow(SpecialEvent season) {
        // update terms
        if (season != SpecialEvent.None && season != seasonToggledOn) { // only update terms once
            seasonToggledOn = season;
            for (int i = 0; i < seasonalButtonLabels.Length; ++i)
                seasonalButtonLabels[i].SetTerm(Localizer.GetTermKey(season));
            for (int i = 0; i < seasonalIcons.Length; ++i)
                seasonalIcons[i].sprite = GameData.activeSeasonImage;
        }

        // layout visibility
        bool isSeasonal = (season != SpecialEvent.None);
        // The seasonal and normal rows are mutually exclusive, and SetActive is called only on
        // objects whose state actually differs.
        for(int i = 0; i < BottomLayoutSeasonal.Length; ++i) {
            if(BottomLayoutSeasonal[i].activeSelf != isSeasonal) {
                BottomLayoutSeasonal[i].SetActive(isSeasonal);
            }
        }

        for(int i = 0; i < BottomLayoutNormal.Length; ++i) {
            if(BottomLayoutNormal[i].activeSelf != !isSeasonal) {
                BottomLayoutNormal[i].SetActive(!isSeasonal);
            }
        }
    }

    // button event
    public void AchievementAction() {
        Achievements.ViewCallFromGUI = true;
        Achievements.View(Achievements.WorkerTask.ViewAchievements, null);
        UIScreenManager.Instance.BackToRoot();
    }

    public void LeaderboardAction() {
        Achievements.ViewCallFromGUI = true;
        Achievements.View(Achievements.WorkerTask.ViewLeaderboards, null);
        UIScreenManager.Instance.BackToRoot();
    }

    /// <summary>
    /// The share, invite, about, daily and seasonal actions return to the root screen before
    /// opening their screen or popup.
    /// </summary>
    public void ShareAction() {
        UIScreenManager.Instance.BackToRoot();
        SocialEvent.Share();
    }

    public void InviteAction() {
        UIScreenManager.Instance.BackToRoot();
        SocialEvent.FriendInvite();
    }

    public void AboutAction() {
        UIScreenManager.Instance.BackToRoot();
        UIScreenManager.Instance.Show( "AboutScreen" );
    }

    public void FAQAction() {
        // Only the confirm button is wired; it calls GotoFAQSite to open the external help page.
        UISimplePopup.CreatePopup_TwoButton(
            localizedTitle: "UI_POPUP/EXTERNAL_FAQ_TITLE",
            localizedBody: "UI_POPUP/EXTERNAL_FAQ_BODY",
            buttonGood: GotoFAQSite);
    }

    private void GotoFAQSite()
    {
        URLController.OpenURL("https://helpdesk.example/support/home");
    }

    public void DailyAction() 
    {
        UIScreenManager.Instance.BackToRoot();  
        DailyRewardsGUI.ShowDailyReward();
    }

    public void SeasonalAction() {
        UIScreenManager.Instance.BackToRoot();
        EventController.CreateCurrentSeasonalPopup();
    }
}
