using System;
using UnityEngine;

/// <summary>
/// The sprite shown for one chest size.
/// </summary>
[Serializable]
public class ChestDisplayData
{
    public ChestSize size;
    public Sprite sprite;
}
