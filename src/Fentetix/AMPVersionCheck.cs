/*
 * Checks the app version against a remote endpoint at most about once an hour, unless
 * GameData.updateRequired forces a check. ExecuteCheck builds the request with a timestamp header
 * and a hash header that Encryption derives from the path and timestamp, then hands the request to
 * a coroutine. HandleResponse records the check time before it compares the response hash, so a
 * mismatched response still resets the hour.
 */
using MiniJSON;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

namespace Fentetix {
    public static class AMPVersionCheck {
        /// <summary>
        /// Holds default(DateTime) until the first response, so the first ReadyToCheck call returns
        /// true.
        /// </summary>
        static DateTime versionChecked;

        public static void ExecuteCheck() {
            if (ReadyToCheck() || GameData.updateRequired) {
                string timestamp = AmpApi.GetTimestamp();
                string apiPath = string.Format(AmpApi.VersionCheckPath, "3.5", GameData.userID, "pickcrafter", "android");
                string hash = Encryption.GenHashForAMPRequest(apiPath, timestamp);

                var headers = new Dictionary<string, string>();
                headers["X-FENTETIX-TIME"] = timestamp;
                headers["X-FENTETIX-AUTHENTICATION"] = hash;

                WWW webRequest = new WWW(apiPath, null, headers);

                GameLogic.Instance.StartCoroutine(WaitForRequest(webRequest, timestamp));
            }

        }

        static IEnumerator WaitForRequest(WWW webRequest, string timeStamp) {
            yield return webRequest;
            // On a request error HandleResponse is skipped and versionChecked is not updated, so
            // the next ExecuteCheck call tries again.
            if (string.IsNullOrEmpty(webRequest.error)) {
                string responseHash;
                webRequest.responseHeaders.TryGetValue("X-FENTETIX-AUTHENTICATION", out responseHash);
                HandleResponse(webRequest.text, responseHash, timeStamp);
            }
        }

        static void HandleResponse(string responseText, string responseHash, string timeStamp) {
            //Update UTC time
            versionChecked = UnbiasedTime.Instance.UtcNow();

            // Convert JSON into a C# hash
            var json = Json.Deserialize(responseText) as Dictionary<string, object>;
            string expectedHash = Encryption.GenHashForAMPResponse(json, timeStamp, GameData.userID, "pickcrafter");

            if (expectedHash != responseHash) {
                Analytics.LogHashFailure("AmpResponse-version");
                return;
            }
        }

        public static void ShowVersionPopup(bool required, string version, string description) {
            ResourceManager.PopupViewController.ShowPopup(new VersionPopup(version, description, required), false);
            UIScreenManager.Instance.BackToRoot();
            ResourceManager.mainGUI.returnToDefaultGUI();
        }

        static void ClearVersionPopup() {
            ResourceManager.PopupViewController.ClearPopupType(typeof(VersionPopup));
        }

        static bool ReadyToCheck() {
            // The comparison is strict, so a check exactly one hour later is not yet allowed.
            return UnbiasedTime.Instance.UtcNow().Subtract(versionChecked).TotalHours > 1;
        }
    }
}
