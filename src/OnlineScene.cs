using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Part of the main scene (see MainScene): the code redemption screen that the settings screen and
/// the AMP prompt open.
/// </summary>
public static class OnlineScene
{
    public static void Build()
    {
        UIRedeemCodePopup popup = MainScene.Screen<UIRedeemCodePopup>("RedeemCodePopup", true);
        Transform t = popup.transform;
        popup.enterCodeButtonGraphic = MainScene.Button(t, "EnterCodeButton", popup.EnterCodeAction).gameObject.AddComponent<Image>();
        popup.submitButton = MainScene.Button(t, "SubmitButton", popup.SubmitCodeAction);
        popup.submitButtonGraphic = popup.submitButton.gameObject.AddComponent<Image>();
        popup.cancelButtonGraphic = MainScene.Button(t, "CancelButton", popup.CancelAction).gameObject.AddComponent<Image>();
        popup.codeInput = MainScene.Child(t, "CodeInput").AddComponent<InputField>();
        popup.codeInput.onValueChanged.AddPersistentListener(popup.OnInputStringChanged);
        popup.inputFieldGraphic = popup.codeInput.gameObject.AddComponent<Image>();
    }
}
