/*
 * Each static Create method wraps its setup in a lambda for Queue, which puts a UIPopupQueueData
 * for the SimplePopup screen at the front of UIScreenManager's modal queue. When the manager shows
 * that modal, it runs the callback, which finds the now-active popup and applies the setup. So
 * text and actions are set only after the screen is shown. A button runs its stored action and
 * then removes the popup, which lets the manager show the next queued modal.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal screen with a title, a message and one or two buttons, opened through its static
/// CreatePopup methods from localization terms or direct text. Each button runs its action, if
/// any, and closes the popup; an error popup sounds the error jingle.
/// </summary>
public class UISimplePopup : UIScreenManager.UIScreen
{
    public const string PrefabScreenName = "SimplePopup";

    public Text titleText;
    public Text messageText;
    public GameObject goodButton;
    public Text goodButtonText;
    public GameObject cancelButton;
    public Text cancelButtonText;
    public Action onGoodAction;
    public Action onCancelAction;

    public static void CreatePopup(string localizedTitle, string localizedBody, bool isError = true, Action buttonGood = null)
    {
        Queue(popup => popup.SetupPopup(localizedTitle, localizedBody, isError, buttonGood, null));
    }

    public static void CreatePopupWithParam(string localizedTitle, string localizedBody, string paramKey, string paramValue, bool isError = true)
    {
        Queue(popup =>
        {
            popup.SetupPopup(localizedTitle, localizedBody, isError, null, null);
            // SetupPopup has already put the localized body in place, so the placeholder is
            // replaced in the translated text.
            popup.messageText.text = ApplyParam(popup.messageText.text, paramKey, paramValue);
        });
    }

    public static void CreatePopup_TwoButton(string localizedTitle, string localizedBody, bool isError = false, Action buttonGood = null,
        Action buttonBad = null, string goodTerm = "", string badTerm = "", bool goodHighlighted = true, bool badHighlighted = true,
        string paramKey = "", string paramValue = "")
    {
        Queue(popup =>
        {
            popup.SetupPopup(localizedTitle, localizedBody, isError, buttonGood, buttonBad);
            // SetupPopup hides the cancel button when buttonBad is null; this turns it back on so
            // both buttons show even without a cancel action.
            popup.cancelButton.SetActive(true);
            popup.messageText.text = ApplyParam(popup.messageText.text, paramKey, paramValue);
            if (!string.IsNullOrEmpty(goodTerm))
            {
                popup.goodButtonText.text = ScriptLocalization.Get(goodTerm);
            }
            if (!string.IsNullOrEmpty(badTerm))
            {
                popup.cancelButtonText.text = ScriptLocalization.Get(badTerm);
            }
        });
    }

    public static void CreatePopup_TwoButton_directText(string title, string body, bool isError, Action buttonGood, Action buttonBad,
        string goodText, string badText, bool goodHighlighted, bool badHighlighted)
    {
        Queue(popup =>
        {
            // The next two lines overwrite SetupPopup's localization lookups with the direct text;
            // SetupPopup still sets the actions and plays the error sound.
            popup.SetupPopup(title, body, isError, buttonGood, buttonBad);
            popup.titleText.text = title;
            popup.messageText.text = body;
            popup.cancelButton.SetActive(true);
            popup.goodButtonText.text = goodText;
            popup.cancelButtonText.text = badText;
        });
    }

    public void SetupPopup(string localizedTitle, string localizedBody, bool isError, Action buttonGood, Action buttonBad)
    {
        titleText.text = ScriptLocalization.Get(localizedTitle);
        messageText.text = ScriptLocalization.Get(localizedBody);
        onGoodAction = buttonGood;
        onCancelAction = buttonBad;
        cancelButton.SetActive(null != buttonBad);
        if (isError)
        {
            AudioManager.Play(ResourceManager.AudioLabel.GenericError);
        }
    }

    public void OnGoodButton()
    {
        if (null != onGoodAction)
        {
            onGoodAction();
        }
        // The action runs while this popup is still the queued modal, so any popup it queues waits
        // until RemoveSelf clears it and the next modal is shown.
        RemoveSelf();
    }

    public void OnCancelButton()
    {
        if (null != onCancelAction)
        {
            onCancelAction();
        }
        RemoveSelf();
    }

    private static void Queue(Action<UISimplePopup> p_setup)
    {
        UIScreenManager.Instance.QueueModal(new UIPopupQueueData(PrefabScreenName, () =>
        {
            // This runs inside ShowNextQueuedModal right after ShowScreen has moved the popup to
            // the end of the modal list, so GetActiveScreenComponent finds this popup.
            p_setup(UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>());
        }));
    }

    private static string ApplyParam(string p_text, string p_key, string p_value)
    {
        // With key "COUNT" and value "3", "You have {[COUNT]} items" becomes "You have 3 items".
        return string.IsNullOrEmpty(p_key) ? p_text : p_text.Replace("{[" + p_key + "]}", p_value);
    }
}
