// Stand-ins for the canvas types: UnityEngine.Canvas, CanvasGroup, RectTransformUtility and
// UnityEngine.UI.CanvasScaler. Nothing is drawn: a canvas group keeps its alpha and flags, and
// screen points come from the camera stand-in.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        // Without a camera (a screen-space overlay canvas) world and screen coordinates are one.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            Vector3 p = cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
    }
}
