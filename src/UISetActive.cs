using System;
using UnityEngine;

/// <summary>
/// Switches its target on or off, for buttons that swap places with one another.
/// </summary>
public class UISetActive : MonoBehaviour
{
    public void SetTargetActive()
    {
        throw new NotImplementedException();
    }

    public void SetTargetDisabled()
    {
        throw new NotImplementedException();
    }
}
