using System.Collections;
using System.Collections.Generic;
using Fentetix;
using MiniJSON;
using UnityEngine;
using static Analytics;

namespace Fentetix {
    public static class AMPPurchaseValidation {
        private const float WWWSpinDelayMS = 0.01f;
        private const int WWWSpinLimit = 1000;

        private static readonly string[] formData_baseOrder = new string[] {
            "project",
            "platform",
            "version",
            "player_guid",
            "product_id",
            "package_name"
        };

        private static readonly string[] formData_iOSParams = new string[] {
            "transactionIdentifier",
            "receiptBase64"
        };

        private static readonly string[] formData_AndroidParams = new string[] {
            "token",
            "signature"
        };

        private static Dictionary<string, string> GetBaseFormDataDict(Struts.IAP iap) {
            var dict = new Dictionary<string, string>{
                { "project", "pickcrafter" },
                { "platform", "android" },
                { "version", "3.5" },
                { "player_guid", GameData.userID },
                { "package_name", Application.bundleIdentifier },
                { "product_id", Struts.ProductIDforIAP(iap) }
            };
            return dict;
        }

        public static void VerifyPurchase(Struts.IAP iapType, Dictionary<string, string> verifyParams) {
            inProgressIAP = iapType;
            #if UNITY_IOS
            if (!verifyParams.ContainsKey("transactionIdentifier")) {
                AmazonVerify(iapType, verifyParams);
            } else {
                iOSVerifySetup(iapType, verifyParams);
            }
            #elif UNITY_ANDROID
            AndroidVerify(iapType, verifyParams);
            #elif UNITY_AMAZON
            AmazonVerify(iapType, verifyParams);
            #endif
        }

        private static void iOSVerifySetup(Struts.IAP iapType, Dictionary<string, string> verifyParams) {
            CompletePurchase(iapType, PurchaseCompletedScenarios.Unverified);
            var orderedParams = new string[formData_baseOrder.Length + formData_iOSParams.Length];
            formData_baseOrder.CopyTo(orderedParams, 0);
            formData_iOSParams.CopyTo(orderedParams, formData_baseOrder.Length);
            var baseDict = GetBaseFormDataDict(iapType);
            for (int i = 0; i < formData_iOSParams.Length; i++) {
                string param = formData_iOSParams[i];
                if(verifyParams.ContainsKey(param)) {
                    baseDict.Add(param, verifyParams[param]);
                }
            }
            GameLogic.Instance.StartCoroutine(SendVerifyRequest(iapType, baseDict, orderedParams));
        }

        private static void AndroidVerify(Struts.IAP iapType, Dictionary<string, string> verifyParams) {
            var orderedParams = new string[formData_baseOrder.Length + formData_AndroidParams.Length];
            formData_baseOrder.CopyTo(orderedParams, 0);
            formData_AndroidParams.CopyTo(orderedParams, formData_baseOrder.Length);
            var baseDict = GetBaseFormDataDict(iapType);
            for (int i = 0; i < formData_AndroidParams.Length; i++) {
                string param = formData_AndroidParams[i];
                if (verifyParams.ContainsKey(param)) {
                    baseDict.Add(param, verifyParams[param]);
                }
            }
            GameLogic.Instance.StartCoroutine(SendVerifyRequest(iapType, baseDict, orderedParams));
        }

        private static void AmazonVerify(Struts.IAP iapType, Dictionary<string, string> verifyParams) {
            CompletePurchase(iapType, PurchaseCompletedScenarios.Unverified);
        }

        private static IEnumerator SendVerifyRequest(Struts.IAP iap, Dictionary<string, string> formDataDict, string[] formDataOrder) {
            string timeStampInstance = AmpApi.GetTimestamp();
            string hash = Encryption.GenHashForValidationRequest(timeStampInstance, formDataDict, formDataOrder);
            var form = new WWWForm();
            for (int i = 0; i < formDataOrder.Length; i++) {
                string key = formDataOrder[i];
                if(formDataDict.ContainsKey(key)) {
                    form.AddField(key, formDataDict[key]);
                }
            }
            var headers = new Dictionary<string, string>();
            headers["X-FENTETIX-TIME"] = timeStampInstance;
            headers["X-FENTETIX-AUTHENTICATION"] = hash;

            int loopCount = 0;
            while (loopCount < 3) {
                //Timeout regulation coroutine
                var webRequest = new WWW(AmpApi.ReceiptValidatePath, form.data, headers);
                bool wwwSuccess = false;
                int yieldCount = 0;
                while (yieldCount < WWWSpinLimit) {
                    yield return new WaitForSeconds(WWWSpinDelayMS);
                    if (webRequest.isDone) {
                        wwwSuccess = true;
                        break;
                    } else {
                        yieldCount++;
                    }
                }

                if (wwwSuccess) {
                    string status;
                    if (webRequest.responseHeaders.TryGetValue("STATUS", out status)) {
                        int statusCode = AmpApi.parseResponseCode(status);
                        switch (statusCode) {
                            case 202:
                                GameLogic.Instance.StartCoroutine(PollForVerifyStatus());
                                yield break;
                            case 409:
                                Error_RequestConflict(iap);
                                yield break;
                            case 422:
                                Error_HashMismatch(PurchaseStep.VerifyRequest);
                                yield break;
                            case 500:
                            default:
                                Error_WWW(webRequest, PurchaseStep.VerifyRequest, iap, status: statusCode.ToString());
                                break;
                        }
                    } else if (!string.IsNullOrEmpty(webRequest.error)) {
                        Error_WWW(webRequest, PurchaseStep.VerifyRequest, iap, status: webRequest.error);
                    }
                }
                loopCount++;
                yield return new WaitForSeconds(1.0f);
            }

            CompletePurchaseFAKE(iap, PurchaseCompletedScenarios.RequestRetryLimit);
            ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Success);
            Error_RequestRetryLimit(iap);
        }

        private static IEnumerator PollForVerifyStatus() {
            string timeStampInstance = AmpApi.GetTimestamp();
            string apiPathEncoded = string.Format(AmpApi.ReceiptStatusPath, GameData.userID, "pickcrafter");
            string hash = Encryption.GenHashForAMPRequest(apiPathEncoded, timeStampInstance);
            var headers = new Dictionary<string, string>();
            headers["X-FENTETIX-TIME"] = timeStampInstance;
            headers["X-FENTETIX-AUTHENTICATION"] = hash;

            int loopCount = 0;
            while (loopCount < 5) {
                var webRequest = new WWW(apiPathEncoded, null, headers);

                bool wwwSuccess = false;
                int yieldCount = 0;
                while (yieldCount < WWWSpinLimit) {
                    yield return new WaitForSeconds(WWWSpinDelayMS);
                    if (webRequest.isDone) {
                        wwwSuccess = true;
                        break;
                    } else {
                        yieldCount++;
                    }
                }
                if (wwwSuccess) {
                    string status;
                    if (webRequest.responseHeaders.TryGetValue("STATUS", out status)) {
                        int statusCode = AmpApi.parseResponseCode(status);
                        switch (statusCode) {
                            case 200:
                                //200: OK! for purchase validation
                                ParseVerifyResponse(webRequest, timeStampInstance);
                                yield break;
                            case 202:
                                //202 Accepted: Queued for processing
                                yield return new WaitForSeconds(1.0f);
                                GameLogic.Instance.StartCoroutine(PollForVerifyStatus());
                                yield break;
                            case 204:
                                //No content -- resource current empty or unavailable
                                yield break;
                            case 422:
                                Error_HashMismatch(PurchaseStep.VerifyPolling);
                                yield break;
                            default:
                                Error_WWW(webRequest, PurchaseStep.VerifyPolling, status: statusCode.ToString());
                                break;
                        }
                    } else if (!string.IsNullOrEmpty(webRequest.error)) {
                        Error_WWW(webRequest, PurchaseStep.VerifyPolling);
                    }
                }
                loopCount++;
                yield return new WaitForSeconds(1.0f);
            }

            if (inProgressIAP != null) {
                CompletePurchaseFAKE(inProgressIAP.Value, PurchaseCompletedScenarios.PollingRetryLimit);
                ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Success);
            }
            else {
                Analytics.LogError("poll_retry_limit_no_iap");
                ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Failed);
            }
            Error_PollRetryLimit();
        }

        private static void ParseVerifyResponse(WWW webRequest, string timestamp) {
            var json = Json.Deserialize(webRequest.text) as Dictionary<string, object>;
            string respHash;
            webRequest.responseHeaders.TryGetValue("X-FENTETIX-AUTHENTICATION", out respHash);
            string localHash = Encryption.GenHashForAMPResponse(json, timestamp, GameData.userID, "pickcrafter");
            if (localHash != respHash) {
                Error_HashMismatch(PurchaseStep.VerifyResponse);
                return;
            }

            object purchaseStatus;
            json.TryGetValue("purchase_status", out purchaseStatus);
            object productID;
            json.TryGetValue("product_id", out productID);

            //These should never fail, since everything is only verified locally if hashes compare
            string respStatus = purchaseStatus as string;
            string prodID = productID as string;

            //Check IAP type here  -- if it doesn't exist, then there's an issue in the form data
            Struts.IAP? iap = Struts.IAPforProductID(prodID);
            if (iap == null) {
                Error_ResponseData("invalid_productID");
                return;
            }

            //Complete purchase per response
            switch (respStatus) {
                case "verified":
                    ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Success);
                    CompletePurchase(iap.Value, PurchaseCompletedScenarios.Verified);
                    break;
                case "pass_through":
                    ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Success);
                    CompletePurchaseFAKE(iap.Value, PurchaseCompletedScenarios.PassThrough);
                    break;
                case "failed":
                    ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Failed);
                    break;
                case "pending":
                    GameLogic.Instance.StartCoroutine(PollForVerifyStatus());
                    break;
                default:
                    Error_ResponseData("invalid_status");
                    break;
            }
        }

        private static void CompletePurchase(Struts.IAP iapType, PurchaseCompletedScenarios scenario) {
            ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Success);
            inProgressIAP = null;
            GameData.IAP_Purchase(iapType);
            RecordsController.IncrementRecord(Record.IAPsPurchasedValid);
        }

        private static void CompletePurchaseFAKE(Struts.IAP iapType, PurchaseCompletedScenarios scenario) {
            inProgressIAP = null;
        }

        public enum PurchaseStep {
            VerifyRequest,
            VerifyPolling,
            VerifyResponse
        }

        public enum PurchaseCompletedScenarios {
            Unverified,
            PassThrough,
            Verified,
            RequestRetryLimit,
            PollingRetryLimit
        }

        static Struts.IAP? inProgressIAP = null;
        private static void Error_WWW(WWW webRequest, PurchaseStep pStep, Struts.IAP? iap = null, string status = null) {
            string h = "Headers:";
            foreach (string key in webRequest.responseHeaders.Keys) {
                h += key + ": " + webRequest.responseHeaders[key] + ",,";
            }
        }

        private static void Error_HashMismatch(PurchaseStep pStep) {
            string eSource = string.Concat("iap_", pStep.ToString());
            ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Failed);
            Analytics.LogHashFailure(eSource);
        }

        private static void Error_RequestConflict(Struts.IAP iap) {
            ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Failed);
        }

        private static void Error_RequestRetryLimit(Struts.IAP iap) {

        }

        private static void Error_PollRetryLimit() {

        }

        private static void Error_ResponseData(string reason) {
            ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Failed);
        }
    }
}
