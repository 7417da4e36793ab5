/*
 * Keeps one reachable UIMainCanvas that holds the UI camera, canvas, scaler and top bar
 * references.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMainCanvas : MonoBehaviour
{
    public Camera uiCamera;
    public Canvas canvas;
    public CanvasScaler scaler;
    public RectTransform topBar;

    static UIMainCanvas s_instance;

    public static UIMainCanvas instance
    {
        get
        {
            return s_instance;
        }
    }

    void Awake()
    {
        if (null != s_instance)
        {
            // Destroying this removes only the duplicate component, not its GameObject.
            Destroy(this);
            return;
        }

        s_instance = this;
    }
}
