using System;
using UnityEngine;

/// <summary>
/// Scripted movements of the main camera.
/// </summary>
public class CameraAnimation : MonoBehaviour
{
    public void TNTQuake(float p_duration, float p_magnitude)
    {
        throw new NotImplementedException();
    }
}
