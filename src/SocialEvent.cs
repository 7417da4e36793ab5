using UnityEngine;
using I2.Loc;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using MiniJSON;
using Fentetix;
using Area730.Notifications;

public class SocialEvent
{
	//@ AB TEST ONLY.
	static int RateSwitchCounter = 0;

	//@ Social Event/AB TEST ONLY
	private const string FBlink = "https://facebook.com/examplegame";
	private const string TWlink = "https://twitter.com/examplegame";
	private const string Address = "http://twitter.com/intent/tweet";

	public enum shareType
	{
		 Facebook
		,Twitter
		,Other
	}

	/// <summary>
	/// Each scheduled notification takes the next id from here in order, so the number scheduled in
	/// one pass must never exceed this array's length.
	/// </summary>
	private static int[] ScheduledIds = {
		   94173 //________NotificationStaling-ChestReady
		,  14865 //_________NotificationStaling-ChestReadyNoFTE
		,  31831 //_________NotificationStaling-ChestFarmed
		,  22196 //_________NotificationStaling-ChestForgotToUnlock
		,  97750 //_________NotificationStaling-FreeChestReady
		,  52374 //_________NotificationStaling-FreeChestReadyNoFTE
		,  97639 //_________NotificationStaling-FreeChestFarmed
		,  54900 //_________NotificationStaling-BackgroundMaxProd
		,  98014 //_________NotificationStaling-Ability ..... comprised of other InitialIds below
		,  45826 //_________NotificationStaling-AbilityCDMarker ..... comprised of other InitialIds below
		,  84241 //_________NotificationChurnStale-1 //@ At 15 Days
		,  78521 //_________NotificationChurnStale-2 //@ At 30 Days
		,  78466 //_________NotificationChurnStale-3 //@ At 45 Days
		,  84123 //_________NotificationChurnStale-4 //@ At 60 Days
		,  87474 //_________NotificationChurnStale-5 //@ At 90 Days
		,  78452 //_________NotificationStaling-Gem //@ Placeholder IDs below. Note - Need Separate CS/LS 
		,  14258 //_________NotificationStaling-Thief
		,  25151 //_________NotificationStaling-SpaceBlock
		,  65923 //_________NotificationStaling-LuckyMine
		,  63325 //_________NotificationStaling-PrestigeReady
	};

	private static bool? FB_publishActionsGranted = null;
    
	//@ Calls notification 
	// OR local notification
	public static void publishLocalNotifications()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			if (!GameData.pushNotifPermRequested)
				return; //If no no-notif permission granted then don't bother. Remember new notifs have to by native and asked first.

		string NotificationTitle = "PickCrafter";
		// sIDindex only grows, so each notification in one pass gets its own id.
		string NotificationBody; int sIDindex = 0;

		// Cancels the old schedule first so a new pass does not leave duplicates with the same
		// ids.
		clearLocalNotifications(); //Clear all previously sent but not guarenteed to be removed by user

		if (GameData.chestNotifEnabled)
		{
			//@ Support up to 4 chests now, which means find a staling chest and if not all timer chests then remind to activate
			ChestData stalingChestData = null;
			for (int i = 0; i < ChestController.instance.chests.Length; ++i)
			{
				ChestData chest = ChestController.instance.chests[i];
				// Only the first chest still counting down gets reminders.
				if (chest.chestState == ChestData.ChestState.Timer && chest.remainDurationSeconds > 0)
				{
					stalingChestData = chest;
					break;
				}
			}

			//@ If the chest data is available to notify remind the user and second & third attempts at having them open it.
			if (stalingChestData != null)
			{
				int stalingTimeSeconds = stalingChestData.remainDurationSeconds;
				string chestName = ScriptLocalization.Get("CHEST_OPEN/CHEST_" + stalingChestData.chestSize.ToString().ToUpper());
				NotificationBody = "Your " + chestName + " is ready to open!";
				// The first reminder fires 15 seconds after the timer ends, and each follow-up is
				// counted from the previous one.
				scheduleNotification(NotificationTitle, NotificationBody, stalingTimeSeconds + 15, ScheduledIds[sIDindex++]);

				string[] FollowUpText = { "Don't forget to open your " + chestName + "!", "Feeling Lucky? Come open your " + chestName + "!" , 
														"There could be a suprise in your " + chestName + "... Curious?", "Chest open time! Best of luck!"};
				Common.Shuffle(FollowUpText);
				// With a 600 second timer the follow-ups land at 7,800, 101,400 and 173,400
				// seconds.
				stalingTimeSeconds += 2*1*60*60; // 2 hours.
				scheduleNotification(NotificationTitle, FollowUpText[0], stalingTimeSeconds, ScheduledIds[sIDindex++]);
				stalingTimeSeconds += 26*1*60*60; // x26 hours.
				scheduleNotification(NotificationTitle, FollowUpText[1], stalingTimeSeconds, ScheduledIds[sIDindex++]);
				stalingTimeSeconds += 20*1*60*60; // x20 hours.
				scheduleNotification(NotificationTitle, FollowUpText[2], stalingTimeSeconds, ScheduledIds[sIDindex++]);
			}
			else 
			{ //@ If some of the chests are still in active state there is a missed opportunity to earn passively with chest timing if not collected.
				for (int i = 0; i < ChestController.instance.chests.Length; ++i)
				{
					if (ChestController.instance.chests[i].chestState == ChestData.ChestState.Active)
					{
						NotificationBody = "Oops! You forgot to unlock a chest!";
						// Only one "forgot to unlock" reminder is sent, however many chests are
						// active.
						scheduleNotification(NotificationTitle, NotificationBody, 5*60, ScheduledIds[sIDindex++]); //In 5 minutes
						break; //Only Once
					}
				}
			}

			//@ Only up to 1 Free chest now.
			for (int j = 0; j < ChestController.instance.freeChests.Length; j++)
			{
				if (ChestController.instance.freeChests[j].chestState == ChestData.ChestState.Timer && ChestController.instance.freeChests[j].remainDurationSeconds > 0)
				{
					scheduleNotification(NotificationTitle, "Free chest is waiting for you!", ChestController.instance.freeChests[j].remainDurationSeconds + 15, ScheduledIds[sIDindex++]);
				}
				else if (ChestController.instance.freeChests[j].chestState == ChestData.ChestState.Ready)
				{
					//@ This is a placeholder for when we don't show gem or free chest pushed to you sometime, so this will prompt you not to ignore pop-ups.
					scheduleNotification(NotificationTitle, "Free chest is waiting for you!", 15*60, ScheduledIds[sIDindex++]);
				}
			}

			if (GameData.hopperUnlocked)
			{
				NotificationBody = "Background Block Production at Maximum, come collect!";
				// The wait is the full maximum background production time, not time still left.
				scheduleNotification(NotificationTitle, NotificationBody, GameBalance.gameBalance.MaxBackgroundProductionSeconds + 15, ScheduledIds[sIDindex++]);
			}
		}

		if (GameData.abilityNotifEnabled)
		{
			int abilityStalingTimeSeconds = 0;

			for (int i = 0; i < AbilityController.AbilitiesEquipped.Length; ++i)
			{
				if (AbilityController.AbilitiesEquipped[i] != null)
				{
					if (AbilityController.AbilitiesEquipped[i].IsUnlocked() &&
								AbilityController.AbilitiesEquipped[i].CurrentAbilityState == Ability.AbilityState.OnCoolDown)
					{
						if (AbilityController.AbilitiesEquipped[i].CoolDown > 0)
						{
							// Keeps the longest cooldown, so one reminder covers all equipped
							// abilities that are cooling down.
							abilityStalingTimeSeconds = (AbilityController.AbilitiesEquipped[i].CoolDown > abilityStalingTimeSeconds ? AbilityController.AbilitiesEquipped[i].CoolDown : abilityStalingTimeSeconds);
						}
					}
				}
			}

			List<string> AbilityMessages = new List<string>{
				"Time to use your abilities!",
				"It's ability time!",
				"Power up!",
			};

			if (abilityStalingTimeSeconds > 0)
			{
				NotificationBody = "Ability cooldowns refreshed! " + AbilityMessages[UnityEngine.Random.Range(0, AbilityMessages.Count)];
				scheduleNotification(NotificationTitle, NotificationBody, abilityStalingTimeSeconds + 15, ScheduledIds[sIDindex++]);
			}
		}

		//@ Schedule 5 follow up notifications to them at about 15, 30, 45, 60 and 90 days for remarketing with stale random text
		generateStaleNotification(out NotificationTitle, out NotificationBody);
		// Delays are days times 86,400 seconds: 15, 30, 45, 60 and 90 days.
		scheduleNotification(NotificationTitle, NotificationBody, 1296000, ScheduledIds[sIDindex++]);  // : 15 Days
		generateStaleNotification(out NotificationTitle, out NotificationBody);
		scheduleNotification(NotificationTitle, NotificationBody, 2592000, ScheduledIds[sIDindex++]);  // : 30 Days
		generateStaleNotification(out NotificationTitle, out NotificationBody);
		scheduleNotification(NotificationTitle, NotificationBody, 3888000, ScheduledIds[sIDindex++]);  // : 45 Days
		generateStaleNotification(out NotificationTitle, out NotificationBody);
		scheduleNotification(NotificationTitle, NotificationBody, 5184000, ScheduledIds[sIDindex++]);  // : 60 Days
		generateStaleNotification(out NotificationTitle, out NotificationBody);
		scheduleNotification(NotificationTitle, NotificationBody, 7776000, ScheduledIds[sIDindex++]);  // : 90 Days
	}

	static void scheduleNotification(string title, string body, int fireTimeSec, int notificationId)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			long intervalSeconds = fireTimeSec;
			// The builder's delay is in milliseconds, so seconds are multiplied by 1000.
			long interval = intervalSeconds * 1000;

			NotificationBuilder polyNotificationObj = new NotificationBuilder(notificationId, title, body);
			polyNotificationObj.setTicker(title).
									setDefaults(-1).
									setAlertOnlyOnce(false).
									setDelay(interval).
									setRepeating(false).
									setAutoCancel(true).
									setSmallIcon("icon_512").
									setLargeIcon("icon_512");

			AndroidNotifications.scheduleNotification(polyNotificationObj.build());
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (!GameData.pushNotifPermRequested)
			{
				return;
			}
		}
	}

	//@ Picks a random title and body for a stale reminder notification.
	static void generateStaleNotification(out string title, out string body)
	{
		List<string> ListTitle = new List<string>();
		List<string> ListBody = new List<string>();

		ListTitle.Add("BOOM!");
		ListBody.Add("Explode a Creep lately?");
		ListTitle.Add("Biomes!");
		ListBody.Add("Have you reached all the biomes?");
		ListTitle.Add("Extra Blocks!");
		ListBody.Add("Boost yourself with some abilities!");
		ListTitle.Add("Power Up!");
		ListBody.Add("Activate your Pickaxe Power!");
		ListTitle.Add("PickCrafter");
		ListBody.Add("It's time to upgrade your Gear!");
		ListTitle.Add("Feeling Lucky?");
		ListBody.Add("Come open a Chest!");
		ListTitle.Add("Pickaxes!");
		ListBody.Add("Unlock a new Pickaxe today!");
		ListTitle.Add("Leaderboards!");
		ListBody.Add("How do you stack up against the competition?");

		// Titles and bodies are added in pairs, so one index gives a matching pair.
		int randomIndex = UnityEngine.Random.Range(0, ListTitle.Count);
		title = ListTitle[randomIndex]; body = ListBody[randomIndex];
	}

	public static void clearLocalNotifications()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidNotifications.clearAll(); //Remove the whole thing from tray in case user haven't already

			//@ Remove one by one each scheduled notif that is canceled yet. Must because it keep previous id's
			for (int i = 0; i < ScheduledIds.Length; ++i)
			{
				// Each known id is cancelled too, since clearAll only clears the tray and pending
				// schedules could still fire.
				Area730.Notifications.AndroidNotifications.cancelNotification(ScheduledIds[i]);
			}
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer && !GameData.pushNotifPermRequested)
		{
			return;
		}
	}

	//@ Prompts the rate dialog on the third check when rating is not disabled, at least 4 days have passed since the last prompt
	//@ (or a five star rating is pending), the player has progressed, pickaxe power is not active and the network is reachable.
	public static void RatePopUpCheck()
	{
		RateSwitchCounter++;
		// DayOfYear goes back to 1 each year, so the day difference can be off across a year
		// boundary.
		if (RateSwitchCounter == 3 && (!GameData.rateDisabled && (Math.Abs(UnbiasedTime.Instance.UtcNow().DayOfYear - GameData.ratePopUpDayOfYear) >= 4
	           || GameData.RateStatus == Struts.RatePopUp.PendingFiveStar)
		       && (GameData.biomesUnlocked[(int)Biomes.Desert] || (PrestigeController.Level > 0) )
		       && !PickaxePowerController.IsActive
		       && (Application.internetReachability != NetworkReachability.NotReachable))
		   )
		{
			ResourceManager.PopupViewController.ShowPopup(new RatePopup(), false);
		}
	}

	//@ User manually wants to share content here. Invoke manual share-able popup dialog for all platforms.
	public static void Share()
	{
		ResourceManager.PopupViewController.ShowPopup(new SharePopup(), false);
	}

	/* Call back from native share, Note : 1: shareComplete 2:shareCancel */
	public static void shareCallBackSuccess(shareType type)
	{
		if (type == shareType.Other)  //Default
		{
			UISimplePopup.CreatePopup("UI_MENUS/SOCIAL_TITLE", "UI_POPUP/SHARE_THANKS", false);
		}
		else //FB or Twitter - Able to trigger daily once only
		{
			if (shareRewardAvailable())
			{
				//@ Store last day-of-year share was rewarded
				RecordsController.SetRecord(Record.LastShareDay, UnbiasedTime.Instance.UtcNow().DayOfYear);

				//@ Reward user
				double amount = Math.Ceiling((GameData.picksPS) * 2.0d * 60 * 60 * UnityEngine.Random.Range(0.6f, 1.25f));
				ResourceManager.PopupViewController.ShowPopup(new AdRewardPopup(false, amount), false);
			}
			else
			{
				// Shown when the daily reward is already used, or when publish permission is known
				// to be denied.
				UISimplePopup.CreatePopupWithParam("UI_POPUP/SHARE_PLATFORM_TITLE", "UI_POPUP/SHARE_PLATFORM_BODY", Localizer.PLATFORM_KEY, type.ToString(), false);
			}
		}
	}

	public static bool shareRewardAvailable()
	{
		//@ Not share rewarded yet today and not issued permission errors denied to post.
		if (UnbiasedTime.Instance.UtcNow().DayOfYear != RecordsController.GetIntRecord(Record.LastShareDay)
		        && FB_publishActionsGranted != false)
		{
			return true;
		}

		return false;
	}

	//@ FB Share
	public static void FriendInvite()
	{
		//Platform: Right now not a part of the AB test for now since friend invite popup might be phased out of FTE.
		FB.Mobile.AppInvite(new Uri("https://fb.me/YOUR_APP_LINK_ID"), null, delegate(IAppInviteResult result) { });
	}

	private static System.Collections.IEnumerator screenshotShareDiffusion()
	{
		// Two end-of-frame waits let the frame finish drawing before ReadPixels reads the screen.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		//Create texture of size of screen in pixels
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		byte[] screenshotBytes = tex.EncodeToPNG();

		//Write texture to temporary cache path
		string newImgPath = Application.temporaryCachePath + "/" +
										DateTime.UtcNow.ToFileTimeUtc().ToString() + ".png";
		System.IO.File.WriteAllBytes(newImgPath, screenshotBytes);
		yield return new WaitForEndOfFrame();
	}

	public static string shareCaption()
	{
		return "I have mined " + TruncateDoubleForShare(RecordsController.GetDoubleRecord(Record.LifetimePicks)) + " picks, equipped with the "
																+ PickaxeController.GetName(PickaxeController.ActivePickaxe) + "! #PickCrafter";
	}

	public static void TwitterShare()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
            URLController.OpenURL(Address + "?text=" + WWW.EscapeURL(shareCaption())
			                      + "&related=" + WWW.EscapeURL("ExampleGame") + "&lang=" + WWW.EscapeURL("en"));

		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			//@ Capture a screenshot for sharing
			GameLogic.Instance.StartCoroutine(screenshotShareDiffusion());
		}

		//@Indicator being early opened and still waiting for image share to start
		Analytics.LogShareInit(shareType.Twitter);
	}

	//@ Posting-related helper functions.
	private static void FBLoginForPublishPerms()
	{
		List<string> permissions = new List<string>();
		permissions.Add("publish_actions");
		// Every path that finds the permission missing ends here, so repeated failures show the
		// login prompt again.
		FB.LogInWithPublishPermissions(permissions, delegate(ILoginResult result)
		{
			if (!string.IsNullOrEmpty(result.Error))
			{
				//This allows normal fb posting but wont do any progress updates
			}
			else if (!PluginController.IsFacebookLoggedIn())
			{
				UISimplePopup.CreatePopup("UI_POPUP/FACEBOOK_ERROR_TITLE", "UI_POPUP/FACEBOOK_LOGIN_ERROR", true);
			}
			else
			{
				ResourceManager.PopupViewController.ShowPopup(new FBPostPopup(), false);
			}
		});
	}

	public static void FacebookSDKShare()
	{
		if (FB.IsInitialized)
		{
			if (FB.IsLoggedIn)
			{
				// Null means not yet checked, so the permission query runs first.
				if (FB_publishActionsGranted == null)
				{
					FBcheckPermissions();
				}
				else //We have checked before, this is not our first attempt
				{
					FBChooseShareOption();
				}
			}
			else //Try check in for good measure
			{
				FBLoginForPublishPerms();
			}
		}
		else //Re-initiate a login that would handle the post set as a callback for convenience.
		{
			// Returns right away and calls itself again once init completes, so the share is only
			// logged on that later call.
			FB.Init(() =>
			{
				if (FB.IsInitialized)
					FacebookSDKShare();
			});
			return;
		}

		//@Indicator being early opened and still waiting for image share to start
		Analytics.LogShareInit(shareType.Facebook);
	}

	public static void FBChooseShareOption()
	{
		if (FB_publishActionsGranted == true)
		{
			GameLogic.Instance.StartCoroutine(CallFBPhotoAPI());
		}
		else //Not granted yet la
		{
			//@ DEV note: Just try to reset grant and loop over this process may fail on another try
			FB_publishActionsGranted = null;
			FBLoginForPublishPerms();
		}
	}

	public static void FBcheckPermissions()
	{
		FB.API("/me/permissions", HttpMethod.GET, delegate(IGraphResult response)
		{
            // Find our target permission and check the status of it.
            Dictionary<string, object> result = Json.Deserialize(response.RawResult) as Dictionary<string, object>;

            if (!string.IsNullOrEmpty(response.Error))
            {
                // get error object
                object error;
                // Result comes from parsing the raw response, so it is null when that is empty or
                // not JSON.
                if (result != null && result.TryGetValue("error", out error))
                {
                    bool recoverError = false;

                    // get details
                    var errorDictionary = error as Dictionary<string, object>;

                    // Get the error type.
                    object _errorType;
                    if (errorDictionary.TryGetValue("type", out _errorType))
                    {
                        string errorType = _errorType as string;
                        if (errorType.ToLower() == "oauthexception")
                        {
                            // Now you know that we can retry this user.
                            recoverError = true;
                        }
                    }

                    // get error code
                    object _errorCode;
                    if (errorDictionary.TryGetValue("code", out _errorCode))
                    {
                        long errorCode = (long)_errorCode;
                        // An OAuth error type or code 190 is handled as a login problem and fixed
                        // by logging in again.
                        if (errorCode == 190)
                        {
                            // Now you know that we can retry this user.
                            recoverError = true;
                        }
                    }

                    if (recoverError)
                    {
                        //@ prob invalid token. It seem to still get rawResult even when login expired. Just login again to be safe.
                        //@ DEV note: Better to force every login session to end and require new-login before a share attempt started.
                        FBLoginForPublishPerms();
                        return;
                    }
                    else
                    {
                        Analytics.LogError("FB-Error-" + _errorCode);
                    }
                }

                Analytics.LogError("FB-Error-" + response.Error);
            }
            else
            {
                // get permission data object
                object _data;
                if (result != null && result.TryGetValue("data", out _data))
                {
                    List<object> dataArray = _data as List<object>;

                    //for each object in the response
                    foreach (Dictionary<string, object> permissionEntry in dataArray)
                    {
                        // get permission
                        // get status - granted, declined, etc
                        object _permission, _status;

                        if (permissionEntry.TryGetValue("permission", out _permission))
                        {
                            string permission = _permission as string;

                            if (permission == "publish_actions" &&
                                permissionEntry.TryGetValue("status", out _status))
                            {
                                string status = _status as string;
                                if (status == "granted")
                                {
                                    FB_publishActionsGranted = true;
                                }
                            }
                        }
                    }
                }
                //@ Lets add a lock to prevent another failing attempt to prevent infinite login loops
                if (FB_publishActionsGranted != true)
                {
                    // Turns "not found" into a definite false, so the check below asks for login
                    // instead of showing the retry popup.
                    FB_publishActionsGranted = false;
                }
            }

            if (FB_publishActionsGranted == true)
            {
                FBChooseShareOption();
            }
            else if (FB_publishActionsGranted == false)
            {
                // Set back to null right away, so shareRewardAvailable never sees this false.
                FB_publishActionsGranted = null;

                //@ Prompt them to login with permission.
                FBLoginForPublishPerms();
            }
            else //Some permission null and error value
            {
                UISimplePopup.CreatePopup("UI_POPUP/FACEBOOK_ERROR_TITLE", "UI_POPUP/PLEASE_TRY_AGAIN", true);
            }
        });
	}

    public static System.Collections.IEnumerator CallFBPhotoAPI()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        //Create texture of size of screen in pixels
        var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        byte[] screenshot = tex.EncodeToPNG();
        UnityEngine.Object.Destroy(tex);

        //Actually share it
        InputController.StartActivityIndicatorWithTimeout(5);
        var wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", screenshot, "PickCrafter.png");
        wwwForm.AddField("message", shareCaption());

        FB.API("me/photos", HttpMethod.POST, delegate(IGraphResult result)
        {
            InputController.StopActivityIndicator();

            if (!string.IsNullOrEmpty(result.Error))
            {
                UISimplePopup.CreatePopup("UI_POPUP/FACEBOOK_ERROR_TITLE", "UI_POPUP/PLEASE_TRY_AGAIN", true);
            }
            else if (!result.Cancelled)
            {
                shareCallBackSuccess(shareType.Facebook);
            }
        }, wwwForm);
    }

    //@ Formats right number of decimal sig figs on large values, not so much in small values
    private static string TruncateDoubleForShare(double value)
    {
        if (value < 1)
        {
            return "0";
        }

        const int exDigitWithDecimal = 1;
        //We will not round here because there are end points within precision that might round too optimistically as 1000 M instead of B

        double exponent = Math.Log10(Math.Abs(value));
        switch ((int)Math.Floor(exponent))
        {
            case 0: case 1: case 2: case 3:
                // Up to 9,999 is shown whole with the fraction dropped; 12,345 becomes "12.3 K".
                value = (int)value;
                return value.ToString();
            case 4: case 5:
                value = Math.Round(value / 1e3, exDigitWithDecimal);
                return value.ToString() + " K";
            case 6: case 7: case 8:
                value = Math.Round(value / 1e6, exDigitWithDecimal);
                return value.ToString() + " Mil";
            case 9: case 10: case 11:
                value = Math.Round(value / 1e9, exDigitWithDecimal);
                return value.ToString() + " Bil";
            default: //Trillion
                value = Math.Round(value / 1e12, exDigitWithDecimal);
                // Anything from 1e12 up is shown in trillions, so 2.5e15 becomes "2500 Tril".
                return value.ToString() + " Tril";
        }
    }

}
