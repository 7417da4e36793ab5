using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short pop and colour flash played on a UI element.
/// </summary>
public class UIPopColorAnimation : MonoBehaviour
{
    public Graphic target;
    public Color popColor = Color.yellow;
    public float popScale = 1.3f;
    public float duration = 0.15f;

    public void DoAnimation()
    {
        Color baseColor = target.color;
        target.color = popColor;
        transform.localScale = Vector3.one;
        LeanTween.scale(gameObject, Vector3.one * popScale, duration).setLoopPingPong(1).setOnComplete(() => target.color = baseColor);
    }
}
