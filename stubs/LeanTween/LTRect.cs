// Stand-in for LeanTween's LTRect: a legacy GUI (IMGUI) rectangle that tweens can move, resize and
// fade; the drawing code reads rect and alpha.
using UnityEngine;

public class LTRect
{
    public LTRect(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    public float x { get; set; }
    public float y { get; set; }
    public float width { get; set; }
    public float height { get; set; }

    // 1 is fully visible.
    public float alpha { get; set; } = 1f;

    public Rect rect
    {
        get { return new Rect(x, y, width, height); }
    }
}
