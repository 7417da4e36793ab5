/*
 * Handles PlayFab calls for per-player data. It redeems the "RN" virtual currency balance into
 * RunicDust, pushes a stat array to a cloud script, and reads player segments for analytics. Each
 * public method checks login first and, on the first attempt only, asks PFAuthController to
 * re-authenticate and call it again with retryCall true. UpdateUserStats and CheckPFSegements are
 * throttled by timestamps stored in GameData and measured with UnbiasedTime, and their success
 * handlers write those timestamps back.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PFUserData
{
	/// <summary>
	/// The PlayFab currency whose whole balance is moved into RunicDust.
	/// </summary>
	const string RUNIC_CURRENCY_CODE = "RN";
	/// <summary>
	/// Any segment name containing this substring is taken as the AB-test segment.
	/// </summary>
	const string AB_TEST_PREFIX = "ABTest";

	#region PF User Inventory
	public static void CheckVirtualCurrencies(bool retryCall = false)
	{
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			if (!retryCall)
				PFAuthController.AuthRetryWithCallback(() => CheckVirtualCurrencies(true));
			return;
		}
		PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), OnUserInventoryGetSuccess, err => Analytics.LogPFError("GetInventory", err));
	}

	/// <summary>
	/// The lookup does not depend on i, so the first pass decides the result. A positive RN balance
	/// is subtracted in full and the loop breaks. Otherwise each remaining pass repeats the same
	/// lookup and nothing is sent, and an empty dictionary sends nothing at all.
	/// </summary>
	private static void OnUserInventoryGetSuccess(GetUserInventoryResult userInventory)
	{
		int remainingRunic;
		for (int i = 0; i < userInventory.VirtualCurrency.Count; i++)
		{
			if (userInventory.VirtualCurrency.TryGetValue(RUNIC_CURRENCY_CODE, out remainingRunic) && remainingRunic > 0)
			{
				// Subtracting the whole balance zeroes it on PlayFab. The local award waits for
				// this call to succeed.
				SubtractUserVirtualCurrencyRequest subtractRequest = new SubtractUserVirtualCurrencyRequest();
				subtractRequest.VirtualCurrency = RUNIC_CURRENCY_CODE;
				subtractRequest.Amount = remainingRunic;
				PlayFabClientAPI.SubtractUserVirtualCurrency(subtractRequest, OnUserRunicRedeemSuccess, e => Analytics.LogPFError("VirtualCurrency-Subtract", e));
				break;
			}
		}
	}

	/// <summary>
	/// BalanceChange is negative for a subtraction, so its absolute value is the amount awarded.
	/// For example, subtracting a balance of 40 gives -40, which awards 40 RunicDust. A zero change
	/// plays no effects.
	/// </summary>
	private static void OnUserRunicRedeemSuccess(ModifyUserVirtualCurrencyResult currencyResult)
	{
		if (Mathf.Abs(currencyResult.BalanceChange) > 0)
		{
			RunicDust.Award(Mathf.Abs(currencyResult.BalanceChange), RunicDust.RunicRewardOrigins.Playfab);
			AudioManager.Play(ResourceManager.AudioLabel.RunicSFX, 0.25f);
			ResourceManager.imagePulse.ShowIndicatorSprite(BlockLevelManager.BlockDataDict[BlockIndex.Runic].Icon);
		}
	}
	#endregion PF User Inventory

	#region PF Recap
	public static void UpdateUserStats(bool retryCall = false)
	{
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			if (!retryCall)
				PFAuthController.AuthRetryWithCallback(() => UpdateUserStats(true));
			return;
		}

		// Returns without calling when the last push was less than 2 hours ago. Login is checked
		// before this throttle.
		TimeSpan timeSincePush = UnbiasedTime.Instance.UtcNow().Subtract(GameData.statsPushed);
		if (timeSincePush.TotalHours < 2)
		{
			return;
		}

		// Total usages across all abilities, sent as a single stat.
		int abilityUses = 0;
		foreach (Ability abil in AbilityController.AbilityCollection.Values)
		{
			abilityUses += abil.Usages;
		}

		// The stats are sent as an unnamed array, so position alone identifies each one.
		// Reordering or inserting a value changes what every later index means. Double records are
		// cast to int.
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
		{
			FunctionName = "UpdateUserStatData",
			FunctionParameter = new
			{
				statValues = new[]{
					RecordsController.GetIntRecord(Record.RunicFromChests)+RecordsController.GetIntRecord(Record.RunicFromDaily),
					RecordsController.GetIntRecord(Record.LifetimeRunic),
					RecordsController.GetIntRecord(Record.RunicFromOfferwall),
					RunicDust.UIinteger,
					RecordsController.GetIntRecord(Record.IAPsPurchasedValid),
					(int)GameData.picksPS,
					PrestigeController.Level,
					(int)RecordsController.GetDoubleRecord(Record.LifetimeTouches),
					(int)RecordsController.GetDoubleRecord(Record.LifetimeTrueSwings),
					(int)RecordsController.GetDoubleRecord(Record.LifetimeBlocksBroken),
					RecordsController.GetIntRecord(Record.MobCreepWins),
					RecordsController.GetIntRecord(Record.ChestsOpened),
					abilityUses,
					RecordsController.GetIntRecord(Record.AdViews),
					GameData.daysRewardedStreak,
					GameData.maxRewardStreak
				}
			},
		};
		PlayFabClientAPI.ExecuteCloudScript(request, result =>
		{
			// The timestamp is set even when the script reports an error. A failure reaching the
			// error callback leaves it unchanged, so the next call retries.
			GameData.statsPushed = UnbiasedTime.Instance.UtcNow();
			if (result.Error != null)
				Analytics.LogError("UpdateStatsResult: " + result.Error.Error + result.Error.ToString());
		}, e => Analytics.LogPFError("UpdateStats", e), null);
	}
	#endregion PF Recap

	#region PF Segments
	public static void CheckPFSegements(bool retryCall = false)
	{
		// The 12-hour throttle is checked before login, so a recent check triggers no auth retry.
		TimeSpan timeSinceSegmentsChecked = UnbiasedTime.Instance.UtcNow().Subtract(GameData.segmentsChecked);
		if (timeSinceSegmentsChecked.TotalHours < 12)
		{
			return;
		}

		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			if (!retryCall)
				PFAuthController.AuthRetryWithCallback(() => CheckPFSegements(true));
			return;
		}
		PlayFabClientAPI.GetPlayerSegments(new GetPlayerSegmentsRequest(), OnCheckPFSegmentsSuccess, err => Analytics.LogPFError("GetSegments", err));
	}

	private static void OnCheckPFSegmentsSuccess(GetPlayerSegmentsResult result)
	{
		// Set on any successful response, including one with null Segments.
		GameData.segmentsChecked = UnbiasedTime.Instance.UtcNow();
		if (result.Segments != null)
		{
			List<string> LiveOps_Segments = new List<string>();
			String ABTest_Segment = String.Empty;
			// If several names contain the AB prefix, the last one wins. All other names go to the
			// live-ops list.
			foreach (var aSegment in result.Segments)
			{
				if (aSegment.Name.Contains(AB_TEST_PREFIX))
				{
					ABTest_Segment = aSegment.Name;
				}
				else
				{
					LiveOps_Segments.Add(aSegment.Name);
				}
			}

			//segment logging
			if (String.IsNullOrEmpty(ABTest_Segment))
			{
				// Without an AB segment, this returns before any TEST_ segment is logged.
				Analytics.LogError("PF-NoAB-Segment-Found");
				return;
			}
			Analytics.SetPFABTestSegment(ABTest_Segment);

			if (LiveOps_Segments.Count > 0)
			{
				foreach (var testSegment in LiveOps_Segments)
				{
					// Only live-ops names starting with "TEST_" are logged, matched
					// case-sensitively with ordinal comparison.
					if (testSegment.StartsWith("TEST_", StringComparison.Ordinal))
					{
						Analytics.LogPFSegment(testSegment);
					}
				}
			}
		}
	}
	#endregion PF Segments
}
