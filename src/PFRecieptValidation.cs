/*
 * Checks store purchases from Unity IAP in two steps. It first validates the receipt locally with
 * CrossPlatformValidator, then validates it through PlayFab, and finally grants the item through
 * the completion methods at the bottom. VerifyPurchase wraps the PurchaseEventArgs in an IAPdata,
 * stops if local validation throws, and otherwise passes the receipt to AndroidVerifySetup, which
 * builds a Google Play request for PlayFab. Each platform's call method re-authenticates once when
 * the client is logged out or an auth error comes back, and passes retryCall true so that it does
 * not re-authenticate a second time. PlayFab errors on a listed set of codes go to
 * FailureCallback, and any other error falls through to completion under the PlayFabError
 * scenario.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public static class PFRecieptValidation
{
	/// <summary>
	/// Per-purchase state for the asynchronous validation chain. One instance is captured by every
	/// retry and callback lambda for that purchase.
	/// </summary>
	private class IAPdata
	{
		public PurchaseEventArgs iapArgs;
		public Struts.IAP iapType;
		/// <summary>
		/// False when storeSpecificId maps to no Struts.IAP, in which case iapType keeps its
		/// default value. The no-receipt branches check this flag before granting anything.
		/// </summary>
		public bool hasIapType;
		/// <summary>
		/// Only one of the three request fields is filled, by the matching setup method, and its
		/// call method reads it back again on a retry.
		/// </summary>
		public ValidateIOSReceiptRequest iosRequest;
		public ValidateGooglePlayPurchaseRequest googleRequest;
		public ValidateAmazonReceiptRequest amazonRequest;
		/// <summary>
		/// Compared in OnPlayFabPurchaseVerify and sent in ConfirmPurchase. It starts as an empty
		/// string rather than null.
		/// </summary>
		public string OrderId = string.Empty;

		public IAPdata (PurchaseEventArgs args)
		{
			iapArgs = args;
			// The lookup returns a nullable value, and a null result leaves hasIapType false.
			Struts.IAP? iapFromID = Struts.IAPforProductID(iapArgs.purchasedProduct.definition.storeSpecificId);
			if (iapFromID != null)
			{
				iapType = (Struts.IAP)iapFromID;
				hasIapType = true;
			}
		}

		/// <summary>
		/// Leaves iapArgs null, which FailureCallback checks before confirming a product with Unity
		/// IAP.
		/// </summary>
		public IAPdata ()
		{
		}
	}

	/// <summary>
	/// Sent as CurrencyCode in every receipt-validation request, together with the cost from
	/// Struts.CostIntForIAP.
	/// </summary>
	const string CURR_CODE = "RM";

	/// <summary>
	/// Only Verified skips the offline check in CompletePurchaseWithPopup and also increments
	/// IAPsPurchasedValid.
	/// </summary>
	public enum PurchaseCompletedScenarios
	{
		Unverified = 0,
		PassThrough = 1,
		Verified = 2,
		UnityError = 3,
		PlayFabError = 4,
		PlayFabLoginFailure = 5,
		RetryLimit = 6
	}

	/// <summary>
	/// If the local check throws, the purchase is failed and no PlayFab call is made.
	/// </summary>
	public static void VerifyPurchase (PurchaseEventArgs purchaseArgs)
	{
		IAPdata iap = new IAPdata(purchaseArgs);

		if (LocalValidationFailCheck(iap))
			return;

		// The receipt goes to the Google Play flow whatever store produced it.
		AndroidVerifySetup(iap);
	}

	/// <summary>
	/// Returns true when the purchase has already been failed. The returned receipts are not
	/// inspected; only whether Validate threw decides the result.
	/// </summary>
	private static bool LocalValidationFailCheck(IAPdata iap)
	{
		// The validator is built from the GooglePlayTangle and AppleTangle data and the app's
		// bundle identifier.
		CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
		try
		{
			IPurchaseReceipt[] result = validator.Validate(iap.iapArgs.purchasedProduct.receipt);
		}
		catch (Exception e)
		{
			FailureCallback(iap, "LocalValidationFailed", e.ToString());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Here the outcome arrives as a flag. On success the item is granted under PassThrough. iapId
	/// must map to a Struts.IAP, because .Value on a null nullable throws. On failure the retry
	/// popup is shown.
	/// </summary>
	public static void kongregateVerify(string iapId, bool success)
	{
		if (success)
			CompletePurchaseWithPopup(Struts.IAPforProductID(iapId).Value, PurchaseCompletedScenarios.PassThrough);
		else
			ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.ShowRetry);
	}

	/// <summary>
	/// Continues to ConfirmPurchase only when PlayFab's order id equals the one stored on the
	/// IAPdata. A mismatch ends the flow with no popup or log.
	/// </summary>
	private static void OnPlayFabPurchaseVerify(PayForPurchaseResult receipt, IAPdata iapData)
	{
		if (receipt.OrderId == iapData.OrderId)
			FacebookVerifyCall(iapData);
	}

	/// <summary>
	/// Grants as Verified only when the confirmation returned at least one item. An empty list ends
	/// the flow with no popup.
	/// </summary>
	private static void OnPlayFabConfirmResult(ConfirmPurchaseResult result, IAPdata iapData)
	{
		if (result.Items.Count > 0)
			CompletePurchaseWithPopup(iapData.iapType, PurchaseCompletedScenarios.Verified);
	}

	#region iOS verification

	/// <summary>
	/// Reads the "Payload" string from the Unity IAP receipt JSON and sends it to PlayFab with the
	/// item's price. If the payload is missing or empty, the item is granted as UnityError when its
	/// type is known, and no_receipt is logged either way.
	/// </summary>
	private static void iOSVerifySetup(IAPdata iap)
	{
		JToken requestToken;
		JObject data = JObject.Parse(iap.iapArgs.purchasedProduct.receipt);

		if (data.TryGetValue("Payload", out requestToken))
		{
			string receipt = requestToken.ToObject<string>();

			if (!string.IsNullOrEmpty(receipt))
			{
				int cost = Struts.CostIntForIAP(iap.iapType);
				iap.iosRequest = new ValidateIOSReceiptRequest() { ReceiptData = receipt, CurrencyCode = CURR_CODE, PurchasePrice = (int)cost };

				iOSVerfyCall(iap);

				return;
			}
		}
		//in the case of a missing receipt object
		if (iap.hasIapType)
			CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.UnityError);

		// Logged even when the purchase was granted just above, so this event counts every missing
		// receipt.
		Analytics.LogError("unity_iap_error_no_receipt");
	}

	/// <summary>
	/// When logged out, the first attempt asks PFAuthController to re-authenticate and call again
	/// with retryCall true. A second logged-out attempt just returns, so the purchase neither
	/// completes nor fails. retryCall is also passed to the error handler, so an auth error after
	/// the retry does not re-authenticate again.
	/// </summary>
	private static void iOSVerfyCall (IAPdata iap, bool retryCall = false)
	{
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			if (!retryCall)
				PFAuthController.AuthRetryWithCallback(() => iOSVerfyCall(iap, true));
			return;
		}
		PlayFabClientAPI.ValidateIOSReceipt(iap.iosRequest, result => VerfySuccessCallback(iap), err => iOSVerifyError(err, iap, retryCall));
	}

	/// <summary>
	/// Runs in this order: log the error, allow one auth retry, send the listed codes to
	/// FailureCallback, and complete all other codes as PlayFabError. For example, error code 1123
	/// would be logged as "playfab_iap_error_1123".
	/// </summary>
	private static void iOSVerifyError (PlayFabError pError, IAPdata iap, bool retryCall)
	{
		PFErrorHandler.LogFullErrorToConsole(pError);

		if (PFErrorHandler.IsKnownAuthError(pError) && !retryCall)
		{
			PFAuthController.AuthRetryWithCallback(() => iOSVerfyCall(iap, true));
			return;
		}

		//fail cases
		if ((int)pError.Error == 1000
			|| (int)pError.Error == 1021
			|| (int)pError.Error == 1022
			|| (int)pError.Error == 1096
			|| (int)pError.Error == 1097
			|| (int)pError.Error == 1098
			|| (int)pError.Error == 1051
			|| (int)pError.Error == 1178
			|| (int)pError.Error == 1179)
		{
			// FailureCallback still confirms the product with Unity IAP, so the store transaction
			// is closed even though nothing is granted.
			FailureCallback(iap, ((int)pError.Error).ToString(), pError.ErrorMessage);
		}
		else
		{
			CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.PlayFabError);
			Analytics.LogError("playfab_iap_error_" + ((int)pError.Error).ToString());
		}
	}

	#endregion iOS verification

	#region Android verification

	/// <summary>
	/// The Google Play Payload is itself a JSON string that must hold non-empty "json" and
	/// "signature" values, so it is parsed in two stages. Any missing or empty piece falls to the
	/// no-receipt path below.
	/// </summary>
	private static void AndroidVerifySetup(IAPdata iap)
	{
		JToken requestToken, signatureToken;
		JObject data = JObject.Parse(iap.iapArgs.purchasedProduct.receipt);

		if (data.TryGetValue("Payload", out requestToken))
		{
			string receipt = requestToken.ToObject<string>();

			if (!string.IsNullOrEmpty(receipt))
			{
				JObject receiptData = JObject.Parse(receipt);

				if (receiptData.TryGetValue("json", out requestToken) &&
					receiptData.TryGetValue("signature", out signatureToken))
				{
					string json = requestToken.ToObject<string>();
					string signature = signatureToken.ToObject<string>();

					if (!string.IsNullOrEmpty(json) && !string.IsNullOrEmpty(signature))
					{
						// The cost is cast to uint because PurchasePrice on the Google Play
						// request is unsigned.
						uint cost = (uint)Struts.CostIntForIAP(iap.iapType);
						iap.googleRequest = new ValidateGooglePlayPurchaseRequest() { ReceiptJson = json, Signature = signature, CurrencyCode = CURR_CODE, PurchasePrice = (uint)cost };

						AndroidVerfyCall(iap);

						return;
					}
				}
			}
		}
		//in the case of a missing receipt object
		if (iap.hasIapType)
			CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.UnityError);

		Analytics.LogError("unity_iap_error_no_receipt");
	}

	/// <summary>
	/// Uses the same login and retry pattern as iOSVerfyCall, with the Google Play request built by
	/// AndroidVerifySetup.
	/// </summary>
	private static void AndroidVerfyCall(IAPdata iap, bool retryCall = false)
	{
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			if (!retryCall)
				PFAuthController.AuthRetryWithCallback(() => AndroidVerfyCall(iap, true));
			return;
		}
		PlayFabClientAPI.ValidateGooglePlayPurchase(iap.googleRequest, result => VerfySuccessCallback(iap), err => AndroidVerifyError(err, iap, retryCall));
	}

	/// <summary>
	/// Follows the same order as the iOS handler, but with its own shorter list of codes that count
	/// as failures.
	/// </summary>
	private static void AndroidVerifyError(PlayFabError pError, IAPdata iap, bool retryCall)
	{
		PFErrorHandler.LogFullErrorToConsole(pError);

		if (PFErrorHandler.IsKnownAuthError(pError) && !retryCall)
		{
			PFAuthController.AuthRetryWithCallback(() => AndroidVerfyCall(iap, true));
			return;
		}

		//fail cases
		if ((int)pError.Error == 1000
			|| (int)pError.Error == 1021
			|| (int)pError.Error == 1022
			|| (int)pError.Error == 1023
			|| (int)pError.Error == 1178)
		{
			FailureCallback(iap, ((int)pError.Error).ToString(), pError.ErrorMessage);
		}
		else
		{
			CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.PlayFabError);
			Analytics.LogError("playfab_iap_error_" + ((int)pError.Error).ToString());
		}
	}

	#endregion Android verification

	#region Amazon verification

	/// <summary>
	/// The Amazon Payload holds JSON with receiptId and userId. The no-receipt path runs only when
	/// both keys exist but one of them is empty. A missing Payload or a missing key ends the flow
	/// without completing or logging.
	/// </summary>
	private static void AmazonVerifySetup(IAPdata iap)
	{
		JToken receiptToken, userToken;
		JObject data = JObject.Parse(iap.iapArgs.purchasedProduct.receipt);

		if (data.TryGetValue("Payload", out receiptToken))
		{
			string receiptJson = receiptToken.ToObject<string>();

			if (!string.IsNullOrEmpty(receiptJson))
			{
				JObject dataJson = JObject.Parse(receiptJson);

				if (dataJson.TryGetValue("receiptId", out receiptToken) &&
					dataJson.TryGetValue("userId", out userToken))
				{
					string receiptId = receiptToken.ToObject<string>();
					string userId = userToken.ToObject<string>();

					if (!string.IsNullOrEmpty(receiptId) && !string.IsNullOrEmpty(userId))
					{
						int cost = Struts.CostIntForIAP(iap.iapType);
						iap.amazonRequest = new ValidateAmazonReceiptRequest { ReceiptId = receiptId, UserId = userId, CurrencyCode = CURR_CODE, PurchasePrice = cost };
						AmazonVerifyCall(iap);
						return;
					}
					if (iap.hasIapType)
						CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.UnityError);
					Analytics.LogError("unity_iap_error_no_receipt");
				}
			}
		}
	}

	/// <summary>
	/// Uses the same login and retry pattern as the other receipt calls.
	/// </summary>
	private static void AmazonVerifyCall(IAPdata iap, bool retryCall = false)
	{
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			if (!retryCall)
				PFAuthController.AuthRetryWithCallback(() => AmazonVerifyCall(iap, true));
			return;
		}
		PlayFabClientAPI.ValidateAmazonIAPReceipt(iap.amazonRequest, result => VerfySuccessCallback(iap), err => AmazonVerifyError(err, iap, retryCall));
	}

	/// <summary>
	/// Follows the same order as the iOS handler, with its own list of failure codes.
	/// </summary>
	private static void AmazonVerifyError(PlayFabError pError, IAPdata iap, bool retryCall)
	{
		PFErrorHandler.LogFullErrorToConsole(pError);

		if (PFErrorHandler.IsKnownAuthError(pError) && !retryCall)
		{
			PFAuthController.AuthRetryWithCallback(() => AmazonVerifyCall(iap, true));
			return;
		}

		//fail cases
		if ((int)pError.Error == 1000
			|| (int)pError.Error == 1021
			|| (int)pError.Error == 1022
			|| (int)pError.Error == 1178)
		{
			FailureCallback(iap, ((int)pError.Error).ToString(), pError.ErrorMessage);
		}
		else
		{
			CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.PlayFabError);
			Analytics.LogError("playfab_iap_error_" + ((int)pError.Error).ToString());
		}
	}

	#endregion Amazon verification

	#region Facebook verification

	//webGL
	private static void FacebookVerifyCall(IAPdata iap, bool retryCall = false)
	{
		// Confirms the stored OrderId through PlayFab ConfirmPurchase. This is reached from
		// OnPlayFabPurchaseVerify once the order ids match.
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			if (!retryCall)
				PFAuthController.AuthRetryWithCallback(() => FacebookVerifyCall(iap, true));
			return;
		}
		var request = new ConfirmPurchaseRequest()
		{
			OrderId = iap.OrderId
		};
		PlayFabClientAPI.ConfirmPurchase(request, confirmResult => OnPlayFabConfirmResult(confirmResult, iap), err => FacebookVerifyError(err, iap, false));
	}

	/// <summary>
	/// For codes outside the list, the item is granted through CompletePurchaseWithPopup alone. No
	/// Unity IAP product is confirmed and LogPurchase is not called.
	/// </summary>
	private static void FacebookVerifyError(PlayFabError pError, IAPdata iap, bool retryCall)
	{
		PFErrorHandler.LogFullErrorToConsole(pError);

		if (PFErrorHandler.IsKnownAuthError(pError) && !retryCall)
		{
			PFAuthController.AuthRetryWithCallback(() => FacebookVerifyCall(iap, true));
			return;
		}

		//fail cases
		if ((int)pError.Error == 1000
			|| (int)pError.Error == 1021
			|| (int)pError.Error == 1022
			|| (int)pError.Error == 1096
			|| (int)pError.Error == 1097
			|| (int)pError.Error == 1098
			|| (int)pError.Error == 1051
			|| (int)pError.Error == 1178
			|| (int)pError.Error == 1179)
		{
			FailureCallback(iap, ((int)pError.Error).ToString(), pError.ErrorMessage);
		}
		else
		{
			CompletePurchaseWithPopup(iap.iapType, PurchaseCompletedScenarios.PlayFabError);
			Analytics.LogError("playfab_iap_error_" + ((int)pError.Error).ToString());
		}
	}

	#endregion Facebook verification

	#region Steam verification

	/// <summary>
	/// Public entry point that confirms the order from a PayForPurchaseResult. The caller supplies
	/// the item type instead of an IAPdata.
	/// </summary>
	public static void SteamVerifyCall(PayForPurchaseResult iap, Struts.IAP iapType, bool retryCall = false)
	{
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			if (!retryCall)
				PFAuthController.AuthRetryWithCallback(() => SteamVerifyCall(iap, iapType, true));
			return;
		}
		var request = new ConfirmPurchaseRequest()
		{
			OrderId = iap.OrderId
		};
		PlayFabClientAPI.ConfirmPurchase(request, confirmResult => OnSteamConfirmResult(confirmResult, iapType, iap), err => SteamVerifyError(err, iap, iapType, false));
	}

	/// <summary>
	/// Grants as Verified only when the confirmation returned items.
	/// </summary>
	private static void OnSteamConfirmResult(ConfirmPurchaseResult r, Struts.IAP iapType, PayForPurchaseResult p)
	{
		if (r.Items.Count > 0)
			CompletePurchaseWithPopup(iapType, PurchaseCompletedScenarios.Verified);
	}

	/// <summary>
	/// Listed codes return after the console log with no popup or analytics, and all other codes
	/// grant as PlayFabError.
	/// </summary>
	private static void SteamVerifyError(PlayFabError pError, PayForPurchaseResult p, Struts.IAP iapType, bool retryCall)
	{
		PFErrorHandler.LogFullErrorToConsole(pError);

		if (PFErrorHandler.IsKnownAuthError(pError) && !retryCall)
		{
			PFAuthController.AuthRetryWithCallback(() => SteamVerifyCall(p, iapType, true));
			return;
		}

		//fail cases
		if ((int)pError.Error == 1000
			|| (int)pError.Error == 1021
			|| (int)pError.Error == 1022
			|| (int)pError.Error == 1096
			|| (int)pError.Error == 1097
			|| (int)pError.Error == 1098
			|| (int)pError.Error == 1051
			|| (int)pError.Error == 1178
			|| (int)pError.Error == 1179)
		{
			return;
		}
		else
		{
			CompletePurchaseWithPopup(iapType, PurchaseCompletedScenarios.PlayFabError);
			Analytics.LogError("playfab_iap_error_" + ((int)pError.Error).ToString());
		}
	}

	#endregion Steam verification

	#region Completion Calls

	/// <summary>
	/// Shared success callback for the iOS, Google Play and Amazon validations.
	/// </summary>
	private static void VerfySuccessCallback (IAPdata iap)
	{
		CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.Verified);
	}

	/// <summary>
	/// errorCode is either the PlayFab code as a string or "LocalValidationFailed". It is logged
	/// with iapType, which holds its default value when hasIapType is false.
	/// </summary>
	private static void FailureCallback (IAPdata iap, string errorCode, string errorExtra = null)
	{
		if (iap.iapArgs != null)
			UnityIAPs.ConfirmPurchase(iap.iapArgs.purchasedProduct);

		ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Failed);
		Analytics.LogPurchaseFailure(errorCode, iap.iapType, errorExtra);
	}

	/// <summary>
	/// Runs in a fixed order: grant and popup first, then confirm the pending product with Unity
	/// IAP, then log with the product's store currency. The confirm step runs even when the offline
	/// branch withheld the grant.
	/// </summary>
	private static void CompletePurchase (Product IAPprod, Struts.IAP iapType, PurchaseCompletedScenarios scenario)
	{
		CompletePurchaseWithPopup(iapType, scenario);

		UnityIAPs.ConfirmPurchase(IAPprod);

		Analytics.LogPurchase(iapType, scenario, IAPprod.metadata.isoCurrencyCode);
	}

	/// <summary>
	/// Verified always grants. Any other scenario grants only if internetReachability is not
	/// NotReachable; otherwise it shows FailedNetwork. For example, PlayFabError while offline
	/// gives the FailedNetwork popup and no grant. Online, the same scenario shows Success and
	/// increments IAPsAwarded but not IAPsPurchasedValid.
	/// </summary>
	private static void CompletePurchaseWithPopup(Struts.IAP iapType, PurchaseCompletedScenarios scenario)
	{
		if (scenario != PurchaseCompletedScenarios.Verified && Application.internetReachability == NetworkReachability.NotReachable)
		{
			ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.FailedNetwork);
			Analytics.LogPurchaseFailure("NetworkOffline", iapType, null);
		}
		else
		{
			ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Success);
			RecordsController.IncrementRecord(Record.IAPsAwarded);

			if (scenario == PurchaseCompletedScenarios.Verified)
				RecordsController.IncrementRecord(Record.IAPsPurchasedValid);

			GameData.IAP_Purchase(iapType);
		}
	}

	#endregion Completion Calls
}
