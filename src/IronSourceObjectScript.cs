using UnityEngine;

/// <summary>
/// Scene object for the IronSource offerwall; remembers whether the player may use it.
/// </summary>
public class IronSourceObjectScript : MonoBehaviour
{
    public static bool isOfferwallEligible;
}
