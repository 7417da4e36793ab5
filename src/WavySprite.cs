using UnityEngine;

/// <summary>
/// The liquid sprite that the bucket ability stretches when it scoops.
/// </summary>
public class WavySprite : MonoBehaviour
{
    private static WavySprite _instance = null;
    public static WavySprite Instance { get { return _instance; } }

    void Awake()
    {
        _instance = this;
    }
}
