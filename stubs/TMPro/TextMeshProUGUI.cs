// Stand-in for TMPro.TextMeshProUGUI (TextMesh Pro's uGUI text): keeps its text (colour: see
// UnityEngine.UI.Graphic). Nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        public string text { get; set; } = "";
    }
}
