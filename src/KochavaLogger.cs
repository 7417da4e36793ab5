using System.Collections.Generic;
using Kochava;
using UnityEngine;

public static class KochavaLogger  {
  private static bool KochavaWasInit = false;
  
  public static void Init() {
    string kochavaAppId = "KOCHAVA_EDITOR_APP_GUID";
    {
#if UNITY_ANDROID
      kochavaAppId = "KOCHAVA_ANDROID_APP_GUID";
#else
    kochavaAppId = "KOCHAVA_EDITOR_APP_GUID";
#endif
    }
    Tracker.Config.SetAppGuid(kochavaAppId);
    Tracker.Config.SetLogLevel(DebugLogLevel.none);
    Tracker.Initialize();
    KochavaWasInit = true;
  }

  public static void PlayerIDSetup(string id) {
    if (GameBalance.gameBalance.AnalyticsPlatforms.kochavaEnabled) {
      if (KochavaWasInit) {
        var data = new Dictionary<string, string> {{"PlayFabID", id}};
        Tracker.SetIdentityLink(data);
      }
    }
  }
  
  // This method should not be used for events outside of this script. Create an event function below instead.
  private static void LogEvent(Event eventToLog) {
    if (GameBalance.gameBalance.AnalyticsPlatforms.kochavaEnabled) {
      if (KochavaWasInit) {
        Tracker.SendEvent(eventToLog);
      }
    }
  }
  
  private static Event InitParamDict(EventType eventType) {
    return new Event(eventType) {
      level = PrestigeController.GetLevelForAnalytics(),
      score = GameData.picksPS.ToString(),
      destination = PickaxeController.GetStrRank(PickaxeController.CachedBestPick).ToString()
    };
  }

  public static void _logValidPurchase(Struts.IAP iap) {
    var eventData = InitParamDict(EventType.Purchase);
    eventData.price = Struts.PurchaseIntToFloat(Struts.CostIntForIAP(iap));
    eventData.currency = "USD";
    eventData.name = iap.ToString();
    LogEvent(eventData);
  }
  
  // Kochava reserved,
  // https://support.kochava.com/reference-information/kochava-analytics/#signup
  public static void _logTutorial(TutorialType tutorial) {
    if (tutorial == TutorialType.FTE5_ability) {
      var eventData = new Event(EventType.TutorialComplete) {level = tutorial.ToString(),};
      LogEvent(eventData);
    }
  }

  // Kochava reserved,
  // https://support.kochava.com/reference-information/kochava-analytics/#registered-for-offer
  public static void _logAdComplete(string adPlacement) {
    var eventInfo = InitParamDict(EventType.AdView);
    eventInfo.adPlacement = adPlacement;
    LogEvent(eventInfo);
  }
}
