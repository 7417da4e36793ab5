/*
 * Eases localScale toward targetScale each frame, slowing as it gets near.
 */
using UnityEngine;

public class ScaleOverTime : MonoBehaviour
{

    public Vector3 targetScale;
    public float speed;
    public bool useWorldReference;

    void Update()
    {
        // The lerp factor is speed times deltaTime and is clamped to 1, so a large value snaps
        // straight to the target.
        transform.localScale = Vector3.Lerp(transform.localScale, targetScale, speed * Time.deltaTime);
    }
}
