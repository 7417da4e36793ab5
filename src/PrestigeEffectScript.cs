using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The prestige effect object; calls callback once its animation is over, then goes away.
/// </summary>
public class PrestigeEffectScript : MonoBehaviour
{
    public Action callback;
    public float duration = 2f;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(duration);
        callback?.Invoke();
        Destroy(gameObject);
    }
}
