/*
 * Exposes the plugin offerwall as an instance method that UI events can call.
 */
using UnityEngine;

public class UIOfferwallHelper : MonoBehaviour
{
    public void ShowOfferwall()
    {
        PluginController.ShowOfferwall();
    }
}
