// Stand-in for UnityEngine.UI.Text: keeps its text and font size (colour: see Graphic).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }
}
