using UnityEngine;

/// <summary>
/// Switches its target on or off, for buttons that swap places with one another.
/// </summary>
public class UISetActive : MonoBehaviour
{
    public GameObject target;

    public void SetTargetActive()
    {
        target.SetActive(true);
    }

    public void SetTargetDisabled()
    {
        target.SetActive(false);
    }
}
