/*
 * Spins the transform at rotatePerSecond degrees each second, in world or local axes.
 */
using UnityEngine;

public class RotateOverTime : MonoBehaviour
{

    public Vector3 rotatePerSecond;
    public bool useWorldReference;

    void Update()
    {
        // Scaling by deltaTime keeps the speed independent of frame rate.
        transform.Rotate(rotatePerSecond * Time.deltaTime, useWorldReference ? Space.World : Space.Self);
    }
}
