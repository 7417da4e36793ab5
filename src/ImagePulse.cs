using System;
using UnityEngine;

/// <summary>
/// A pulsing indicator image shown when something is earned.
/// </summary>
public class ImagePulse : MonoBehaviour
{
    public void showIndicator(Texture2D p_texture)
    {
        throw new NotImplementedException();
    }

    public void ShowIndicatorSprite(Sprite p_sprite)
    {
        throw new NotImplementedException();
    }
}
