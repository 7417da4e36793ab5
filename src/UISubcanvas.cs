using System;
using UnityEngine;

/// <summary>
/// A page of a tabbed screen: switched on and off through SetActiveState, which runs its
/// activate hooks (FirstActivate only on its first activation).
/// </summary>
public class UISubcanvas : MonoBehaviour
{
    protected bool isActivated;

    public void SetActiveState(bool p_active)
    {
        throw new NotImplementedException();
    }

    protected virtual void FirstActivate()
    {
        throw new NotImplementedException();
    }

    protected virtual void Activate()
    {
        throw new NotImplementedException();
    }

    protected virtual void Deactivate()
    {
        throw new NotImplementedException();
    }
}
