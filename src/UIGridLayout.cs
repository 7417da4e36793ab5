using System;
using UnityEngine;

/// <summary>
/// Lays its child objects out in a grid of rows, evening out the rows when asked.
/// </summary>
public class UIGridLayout : MonoBehaviour
{
    public void AddObject(Transform p_object, bool p_balance = true, int p_index = -1)
    {
        throw new NotImplementedException();
    }

    public void RemoveChild(Transform p_object, bool p_balance)
    {
        throw new NotImplementedException();
    }

    public void SetSiblingIndex(Transform p_object, int p_index)
    {
        throw new NotImplementedException();
    }

    public Transform GetTransformForIndex(int p_index)
    {
        throw new NotImplementedException();
    }

    public void BalanceRows()
    {
        throw new NotImplementedException();
    }
}
