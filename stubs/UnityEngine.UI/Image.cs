// Stand-ins for UnityEngine.UI.Image and RawImage: keep their sprite or texture, colour and fill so
// code and tests can read them.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
