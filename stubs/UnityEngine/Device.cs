// Plain stand-ins for the device: Input (pointer, acceleration, keys), Screen, SystemInfo, Handheld,
// TouchScreenKeyboard, QualitySettings and AudioListener hold values that a test or run sets; the
// vibration and activity indicator only record the call. A press set with Input.SetPointer counts
// as "down" for the frame that follows it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32
    }

    public sealed class Gyroscope
    {
        public bool enabled { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static bool s_Pressed;
        private static bool s_PressedThisFrame;
        private static int s_Button;

        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; set; }
        // The fingers on the screen, as a test or run sets them.
        public static int touchCount { get; set; }
        public static Gyroscope gyro { get; } = new Gyroscope();

        // The host's part: moves the pointer to a screen point (origin bottom left) and presses or
        // releases it, with the mouse button given (0 left, 1 right; a touch is 0).
        public static void SetPointer(Vector2 screenPosition, bool pressed, int button = 0)
        {
            mousePosition = screenPosition;
            s_PressedThisFrame = pressed && !s_Pressed;
            s_Pressed = pressed;
            s_Button = button;
        }

        // The host's part: a key pressed for the next frame.
        public static void PressKey(KeyCode key)
        {
            s_KeysDown.Add(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == s_Button && s_Pressed;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == s_Button && s_PressedThisFrame;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        internal static void EndFrame()
        {
            s_PressedThisFrame = false;
            s_KeysDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_Pressed = false;
            s_Button = 0;
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
            touchCount = 0;
        }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get; set; } = "Android OS 9 / API-28";
        public static bool supportsGyroscope { get; set; } = true;
    }

    public enum AndroidActivityIndicatorStyle
    {
        DontShow = -1,
        Large = 0,
        Inversed = 1,
        Small = 2,
        InversedSmall = 3
    }

    public static class Handheld
    {
        public static int VibrateCount { get; private set; }
        public static bool ActivityIndicatorShown { get; private set; }
        public static AndroidActivityIndicatorStyle ActivityIndicatorStyle { get; private set; }

        public static void Vibrate()
        {
            VibrateCount++;
        }

        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
        {
            ActivityIndicatorStyle = style;
        }

        public static void StartActivityIndicator()
        {
            ActivityIndicatorShown = true;
        }

        public static void StopActivityIndicator()
        {
            ActivityIndicatorShown = false;
        }
    }

    public enum TouchScreenKeyboardType
    {
        Default = 0
    }

    public sealed class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
        public static bool visible { get; set; }

        public TouchScreenKeyboard(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            this.text = text;
        }

        public string text { get; set; }
        public bool active { get; set; }
    }

    public static class QualitySettings
    {
        public static int Level { get; private set; }

        public static void SetQualityLevel(int index)
        {
            Level = index;
        }
    }

    public sealed class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }
}
