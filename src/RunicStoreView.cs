using UnityEngine;

/// <summary>
/// Store view selling runic dust; refreshes its price strings when flagged.
/// </summary>
public class RunicStoreView : MonoBehaviour
{
    public static bool updateCurrencyStrings;
}
