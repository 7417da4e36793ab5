using System;
using System.Collections.Generic;
using System.Linq;
using AmpBackend;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Redeem codes and the AMP backend's checks, against the loopback AMP stand-in server. The game's
/// requests really go over HTTP, so frames are stepped with short real pauses while one is in flight.
/// </summary>
public class RedeemTests
{
    // Two seconds of clock time, for a reply that changes nothing to arrive and be handled.
    private static void Settle()
    {
        // The predicate never holds, so RunClock steps frames for the full two seconds and returns
        // false, which is ignored.
        GameRun.RunClock(() => false, 2);
    }

    private static int HashFailures()
    {
        // Counts every hash_failure event logged so far in this launch, so callers compare against
        // a count taken before the action rather than against zero.
        return FB.AppEvents.Count(e => e.Name == "hash_failure");
    }

    /// <summary>
    /// The settings page's code button, then the popup's: the field and Submit show, off while the
    /// field is empty. The code is typed and submitted.
    /// </summary>
    internal static UIRedeemCodePopup Submit(string p_code)
    {
        GameRun.Press(GameRun.Page<UISettingsScreen>("SocialScreen", 1), "AmpCodesButton");
        UIRedeemCodePopup popup = UIScreenManager.Instance.GetActiveScreenComponent<UIRedeemCodePopup>();
        // Submit stays hidden until the enter-code button is pressed, and then shows but is not
        // interactable while the field is empty. Press asserts interactable, so setting the text
        // must enable it.
        Assert.False(popup.submitButton.gameObject.activeSelf);
        GameRun.Press(popup.enterCodeButtonGraphic.GetComponent<Button>());
        Assert.True(popup.submitButton.gameObject.activeSelf);
        Assert.False(popup.submitButton.interactable);
        popup.codeInput.text = p_code;
        GameRun.Press(popup.submitButton);
        return popup;
    }

    [Fact]
    public void AKnownCodeGrantsItsRewardsOnceAndOthersAreRefused()
    {
        // Two launches with separate data folders, so the offline run starts with fresh statics
        // and none of the first run's saved state.
        Start.Launch(typeof(RedeemTests), nameof(Redeem), Start.NewDataPath());
        Start.Launch(typeof(RedeemTests), nameof(RedeemOffline), Start.NewDataPath());
    }

    private static void Redeem(string p_dataPath)
    {
        using (var server = new AmpServer())
        using (var run = new GameRun(p_dataPath))
        {
            // The code is stored in upper case but submitted as "dig50", and success is expected,
            // so a lower-case submission must be accepted.
            server.AddCode("DIG50", new { type = "runic", amount = 50 }, new { type = "block", id = "Dirt", amount = 20 });
            run.Begin();
            run.Run(1f);
            // Baselines are taken after the tutorials are cleared and one more second has run, so
            // the assertions below measure only the code's grant.
            int runic = RunicDust.GetCount();
            int dirt = GameData.activeBlockInventory[(int)BlockIndex.Dirt];

            UIRedeemCodePopup popup = Submit("dig50");
            GameRun.WaitFor(() => popup.dotsText.text == "Success!");
            Assert.Equal(runic + 50, RunicDust.GetCount());
            Assert.Equal(dirt + 20, GameData.activeBlockInventory[(int)BlockIndex.Dirt]);
            // Three seconds of game time after "Success!" give the popup time to close back to the
            // Main screen.
            run.Run(3f);
            Assert.Equal("Main", UIScreenManager.Instance.GetActiveScreenName());

            // Once redeemed, the code is refused, and the popup closes after showing so.
            popup = Submit("DIG50");
            GameRun.WaitFor(() => popup.dotsText.text == "X_X");
            Assert.Equal(runic + 50, RunicDust.GetCount());
            // Both submissions reached the server: the refusal comes from the server's reply.
            Assert.Equal(2, server.Requests.Count);
            run.Run(2f);
            Assert.Equal("Main", UIScreenManager.Instance.GetActiveScreenName());

            // The back key closes the popup (the settings put the game beneath it), then a tab screen.
            GameRun.Press(GameRun.Page<UISettingsScreen>("SocialScreen", 1), "AmpCodesButton");
            Assert.NotNull(UIScreenManager.Instance.GetActiveScreenComponent<UIRedeemCodePopup>());
            Input.PressKey(KeyCode.Escape);
            run.Run(0.1f);
            Assert.Equal("Main", UIScreenManager.Instance.GetActiveScreenName());
            GameRun.Tab("SocialScreen");
            Input.PressKey(KeyCode.Escape);
            run.Run(0.1f);
            Assert.Equal("Main", UIScreenManager.Instance.GetActiveScreenName());
            Assert.Empty(run.Errors);
        }
    }

    // Without the server the popup closes.
    private static void RedeemOffline(string p_dataPath)
    {
        // No AmpServer is opened here, so the request fails and WaitFor allows up to 30 s for the
        // popup to close back to Main.
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            Submit("DIG51");
            GameRun.WaitFor(() => UIScreenManager.Instance.GetActiveScreenName() == "Main");
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void AmpVersionCheckAcceptsASignedReplyAndRejectsATamperedOne()
    {
        Start.Launch(typeof(RedeemTests), nameof(VersionCheck), Start.NewDataPath());
    }

    private static void VersionCheck(string p_dataPath)
    {
        using (var server = new AmpServer())
        using (var run = new GameRun(p_dataPath))
        {
            server.SetLatestVersion("9.9", "Bigger blocks");
            run.Run(2f);
            int failures = HashFailures();
            Fentetix.AMPVersionCheck.ExecuteCheck();
            // Settle after the first request lets its reply be handled before the repeat check is
            // made.
            GameRun.WaitFor(() => server.Requests.Count == 1);
            Settle();
            // Checked within the hour: no second request.
            Fentetix.AMPVersionCheck.ExecuteCheck();
            Settle();
            Assert.Single(server.Requests);
            Assert.Equal(failures, HashFailures());

            server.TamperReplies = true;
            // Moving the unbiased clock two hours past the hour window makes the next check send
            // again. The tampered reply must add exactly one hash_failure, tagged with the version
            // response's content id.
            UnbiasedTime.Instance.Advance(TimeSpan.FromHours(2));
            Fentetix.AMPVersionCheck.ExecuteCheck();
            GameRun.WaitFor(() => HashFailures() == failures + 1);
            Assert.Equal("AmpResponse-version", FB.AppEvents.Last(e => e.Name == "hash_failure").Parameters["fb_content_id"]);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void ReceiptCheckAnswersUnpaidUnlessTheProductIsMarkedPaid()
    {
        Start.Launch(typeof(RedeemTests), nameof(Receipts), Start.NewDataPath());
    }

    private static void Receipts(string p_dataPath)
    {
        using (var server = new AmpServer())
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(2f);
            int runic = RunicDust.GetCount();
            var receipt = new Dictionary<string, string> { { "token", "receipt-1" }, { "signature", "signed" } };
            Fentetix.AMPPurchaseValidation.VerifyPurchase(Struts.IAP.RunicSmall, receipt);
            // The wait ends once the server has recorded two requests; Settle then lets the unpaid
            // answer be handled.
            GameRun.WaitFor(() => server.Requests.Count == 2);
            Settle();
            Assert.Equal(runic, RunicDust.GetCount());
            Assert.Equal(0, RecordsController.GetIntRecord(Record.IAPsPurchasedValid));

            // Once the product is marked paid, the same receipt grants RunicRewardForIAP and
            // raises the valid-purchase record from 0 to 1.
            Billing.MarkPaid(Struts.ProductIDforIAP(Struts.IAP.RunicSmall));
            Fentetix.AMPPurchaseValidation.VerifyPurchase(Struts.IAP.RunicSmall, receipt);
            GameRun.WaitFor(() => RunicDust.GetCount() > runic);
            Assert.Equal(runic + Struts.RunicRewardForIAP(Struts.IAP.RunicSmall), RunicDust.GetCount());
            Assert.Equal(1, RecordsController.GetIntRecord(Record.IAPsPurchasedValid));
            Assert.Empty(run.Errors);
        }
    }
}
