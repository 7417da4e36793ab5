/*
 * Static wrappers around Unity's Handheld and TouchScreenKeyboard APIs: one shared keyboard that
 * InitKeyboard creates hidden, and an activity spinner that is stopped either directly or after a
 * delay.
 */
using UnityEngine;

public static class InputController
{
    private static TouchScreenKeyboard touchKeyboard;

    public static void InitKeyboard()
    {
        TouchScreenKeyboard.hideInput = true;
        touchKeyboard = new TouchScreenKeyboard(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
        touchKeyboard.active = false;
    }

    public static void DisableKeyboard()
    {
        if (touchKeyboard != null)
        {
            touchKeyboard.active = false;
        }
    }

    public static bool IsKeyboardShowing()
    {
        // Until InitKeyboard runs, the keyboard is reported as not showing.
        if (touchKeyboard == null) return false;
        return (touchKeyboard.active || TouchScreenKeyboard.visible);
    }

    public static void Vibrate()
    {
        Handheld.Vibrate();
    }

    public static void StartActivityIndicatorWithTimeout(int seconds = 5)
    {
        Handheld.StartActivityIndicator();
        // Schedules StopActivityIndicator after the given seconds (5 by default) on GameLogic's
        // instance, so the spinner goes off even when no result arrives to stop it.
        GameLogic.Instance.StartCoroutineWithDelay(StopActivityIndicator, seconds);
    }

    public static void StopActivityIndicator()
    {
        Handheld.StopActivityIndicator();
    }
}
