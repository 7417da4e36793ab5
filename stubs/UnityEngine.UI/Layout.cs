// Stand-ins for uGUI's layout (UnityEngine.UI.LayoutGroup, GridLayoutGroup, ContentSizeFitter,
// LayoutRebuilder) and UnityEngine.UI.ScrollRect. No layout pass runs: they only hold their
// settings. A ScrollRect's content and viewport, when nothing set them, are blank child objects
// (Viewport, with Content inside) made the first time they are read.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained = 0,
            PreferredSize = 1
        }

        public FitMode verticalFit { get; set; }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }

    public class ScrollRect : UIBehaviour
    {
        private RectTransform viewportRect;
        private RectTransform contentRect;

        public RectTransform viewport
        {
            get
            {
                if (viewportRect == null)
                {
                    viewportRect = BlankChild("Viewport", transform);
                }
                return viewportRect;
            }
            set { viewportRect = value; }
        }

        public RectTransform content
        {
            get
            {
                if (contentRect == null)
                {
                    contentRect = BlankChild("Content", viewport);
                }
                return contentRect;
            }
            set { contentRect = value; }
        }

        private static RectTransform BlankChild(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return (RectTransform)go.transform;
        }
    }
}
