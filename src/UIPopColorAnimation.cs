using System;
using UnityEngine;

/// <summary>
/// A short pop and colour flash played on a UI element.
/// </summary>
public class UIPopColorAnimation : MonoBehaviour
{
    public void DoAnimation()
    {
        throw new NotImplementedException();
    }
}
