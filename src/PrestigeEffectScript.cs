using System;
using UnityEngine;

/// <summary>
/// The prestige effect object; calls callback once its animation is over.
/// </summary>
public class PrestigeEffectScript : MonoBehaviour
{
    public Action callback;
}
