using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using EZCameraShake;
using System;
using System.Collections.Generic;

/// <summary>
/// Plays the anvil animation after a delay; the animation's own events drive the shake and the
/// block break.
/// </summary>
public class MagicalAnvilEffect : MonoBehaviour
{
    public float DelaySecondsAnimation;
    public Animation AnvilAnimation;

    public Action AnimationEndCallback;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(delayPlay());
    }

    IEnumerator delayPlay()
    {
        // DelaySecondsAnimation is set on the prefab; 0 plays on the next frame.
        yield return new WaitForSeconds(DelaySecondsAnimation);
        AnvilAnimation.Play();
    }

    //will be called from the animation "CameraShake"
    public void CameraShake()
    {
            EZCameraShake.CameraShaker.Instance.ShakeOnce(4f, 30.29f, .5f, 0.5f, new Vector3(0.37f, 0.15f, 0f), new Vector3(.0f, .0f, .0f));
    }

    //will be called from the animation "callback"
    public void Callback()
    {
        // The callback is set right after instantiation; the null check covers an animation that
        // fires before that.
        if (AnimationEndCallback != null)
        {
            AnimationEndCallback();
        }
    }
}
