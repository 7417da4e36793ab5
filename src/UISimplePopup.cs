using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal screen with a title, a message and one or two buttons, opened through its static
/// CreatePopup methods from localization terms or direct text.
/// </summary>
public class UISimplePopup : UIScreenManager.UIScreen
{
    public Text messageText;
    public GameObject cancelButton;
    public Action onCancelAction;

    public static void CreatePopup(string localizedTitle, string localizedBody, bool isError = true, Action buttonGood = null)
    {
        throw new NotImplementedException();
    }

    public static void CreatePopupWithParam(string localizedTitle, string localizedBody, string paramKey, string paramValue, bool isError = true)
    {
        throw new NotImplementedException();
    }

    public static void CreatePopup_TwoButton(string localizedTitle, string localizedBody, bool isError = false, Action buttonGood = null,
        Action buttonBad = null, string goodTerm = "", string badTerm = "", bool goodHighlighted = true, bool badHighlighted = true,
        string paramKey = "", string paramValue = "")
    {
        throw new NotImplementedException();
    }

    public static void CreatePopup_TwoButton_directText(string title, string body, bool isError, Action buttonGood, Action buttonBad,
        string goodText, string badText, bool goodHighlighted, bool badHighlighted)
    {
        throw new NotImplementedException();
    }

    public void SetupPopup(string localizedTitle, string localizedBody, bool isError, Action buttonGood, Action buttonBad)
    {
        throw new NotImplementedException();
    }
}
