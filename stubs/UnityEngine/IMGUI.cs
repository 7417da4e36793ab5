// Stand-ins for Unity's immediate-mode GUI (GUI, GUIStyle, GUIContent, GUIUtility). Nothing is
// drawn. GUI.Button returns true when the pointer pressed this frame (Input.SetPointer) lies in its
// rect, in GUI coordinates (origin top left), and the GUI is enabled; the first such button takes
// the press.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum TextClipping
    {
        Overflow = 0,
        Clip = 1
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public sealed class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            fontSize = other.fontSize;
            clipping = other.clipping;
            wordWrap = other.wordWrap;
            normal.textColor = other.normal.textColor;
        }

        public static GUIStyle none
        {
            get { return new GUIStyle(); }
        }

        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public TextClipping clipping { get; set; }
        public bool wordWrap { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();

        // No font is measured: a glyph is taken as half the font size wide, a line as the size high.
        public Vector2 CalcSize(GUIContent content)
        {
            int size = fontSize > 0 ? fontSize : 13;
            return new Vector2((content.text ?? "").Length * size * 0.5f, size);
        }
    }

    public sealed class GUIContent
    {
        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }

        public static GUIContent none
        {
            get { return new GUIContent(""); }
        }

        public string text { get; set; }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class GUI
    {
        private static bool s_PressTaken;

        public static bool enabled { get; set; } = true;

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static bool Button(Rect position, string text)
        {
            return Hit(position);
        }

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return Hit(position);
        }

        private static bool Hit(Rect position)
        {
            if (s_PressTaken || !enabled || !Input.GetMouseButtonDown(0))
            {
                return false;
            }
            var pointer = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            if (!position.Contains(pointer))
            {
                return false;
            }
            s_PressTaken = true;
            return true;
        }

        internal static void BeginFrame()
        {
            s_PressTaken = false;
            enabled = true;
        }
    }
}
