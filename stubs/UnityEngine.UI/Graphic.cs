// Stand-ins for uGUI's base graphics (UnityEngine.UI.Graphic, MaskableGraphic, VertexHelper).
// Nothing is drawn: a graphic keeps its colour and raycastTarget so code and tests can read them.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public void Clear()
        {
        }
    }

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
        }

        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            return isActiveAndEnabled && raycastTarget;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
