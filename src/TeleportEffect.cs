/*
 * Plays the teleport sparkle, sound and white screen fade when spawned, then invokes the optional
 * CallBack that TeleportAbility assigns right after instantiating it.
 */
using UnityEngine;
using System;

public class TeleportEffect : MonoBehaviour
{

    public GameObject TeleportSparkleEffect;

    public AudioClip TeleportSoundEffect;

    public Action CallBack;

    void Start()
    {
        TeleportSparkleEffect.SetActive(true);
        FadeScreenToWhite();
    }

    private void FadeScreenToWhite()
    {

        AudioManager.Play(TeleportSoundEffect, 0);
        FadeGUI.FadeInWithHold(.25f, 0.75f, Color.white);
        if (CallBack != null) CallBack();
    }

}
