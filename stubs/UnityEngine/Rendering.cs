// Stand-ins for UnityEngine's Renderer, SpriteRenderer, Light and Projector. Nothing is drawn: each
// keeps the values the code sets (enabled, material, sprite, colour, intensity) so code and tests
// can read them back. A projector without a material gets a blank one.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public sealed class Projector : Behaviour
    {
        public Material material { get; set; } = new Material();
    }
}
