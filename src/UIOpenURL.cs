/*
 * Opens the URL set in the inspector through URLController, for UI events.
 */
using UnityEngine;

public class UIOpenURL : MonoBehaviour
{
    public string url;

    public void OpenURL()
    {
        URLController.OpenURL(url);
    }
}
