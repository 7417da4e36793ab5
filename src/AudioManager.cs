/*
 * Plays sound effects on a fixed pool of AudioSource children, so no sources are created while the
 * game runs. Static entry points go through the one registered instance. Each clip plays on a
 * source taken from the general pool, and a coroutine returns that source once the clip's pitched
 * length has passed. A separate small pool lends sources to callers who control playback
 * themselves and give them back explicitly. A global pitch is applied to each clip when it starts
 * and is announced to subscribers when it changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to run Awake; later instances leave it alone. Every static
        /// method goes through it, so none may be called before an instance has woken.
        /// </summary>
        public static AudioManager _instance;
        private static float m_globalPitchSetting = 1f;
        private AudioClip RunicAdd;
        private AudioClip[] RunicRemove = new AudioClip[0];

        [SerializeField]
        GameObject AudioSourcePoolChildPrefab;

        /// <summary>
        /// Holds only idle, inactive sources. A source in use is out of the list until it is added
        /// back at the end, so the list works as a queue where the longest-idle source is reused
        /// first.
        /// </summary>
        [SerializeField]
        List<AudioSource> AudioSourcePool = new List<AudioSource>();

        [SerializeField]
        List<AudioSource> InterruptableAudioSourcePool = new List<AudioSource>();


        /// <summary>
        /// Up to this many general clips can play at once; further requests are dropped silently.
        /// </summary>
        const int AUDIO_SOURCE_POOL_COUNT = 100;
        const int INTERRUPTABLE_AUDIO_SOURCE_POOL_COUNT = 10;
        public static event Action<float> PitchChange;

        public static float GlobalPitchSetting{
	        get{
		return m_globalPitchSetting;
	}
	// Subscribers are told before the value is stored, so a handler must use its argument: reading
	// GlobalPitchSetting inside the handler still gives the old pitch.
	set{
		if (PitchChange != null)
		{
			PitchChange(value);
		}
		m_globalPitchSetting = value;
	}
}
 

        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
        }

        void Start()
        {
            // The pools are filled in Start, so sounds requested before then find an empty pool
            // and are skipped.
            GeneratePool();
        }

        void GeneratePool()
        {
            for (int i = 0; i < AUDIO_SOURCE_POOL_COUNT; i++)
            {
                GameObject newAudioSourceChild = Instantiate(AudioSourcePoolChildPrefab);
                newAudioSourceChild.transform.parent = this.transform;
                AudioSourcePool.Add(newAudioSourceChild.GetComponent<AudioSource>());
                newAudioSourceChild.SetActive(false);
            }

            for (int i = 0; i < INTERRUPTABLE_AUDIO_SOURCE_POOL_COUNT; i++)
            {
                GameObject newInterruptableAudioSourceChild = Instantiate(AudioSourcePoolChildPrefab);
                newInterruptableAudioSourceChild.transform.parent = this.transform;
                InterruptableAudioSourcePool.Add(newInterruptableAudioSourceChild.GetComponent<AudioSource>());
                newInterruptableAudioSourceChild.SetActive(false);
            }
        }

        public static AudioSource GetInterruptableAudioSource()
        {
            // Returns null when all ten interruptable sources are out. The caller owns the source
            // until it hands it to ReturnInterruptableAudioSource.
            return _instance.GetFreeAudioSource(true);
        }

        public static void ReturnInterruptableAudioSource(AudioSource audioSourceToDisable)
        {
            // Zero seconds means no timed delay: the source is stopped, its loop flag cleared, and
            // it is put back in the interruptable pool.
            _instance.StartCoroutine(_instance.delayedSetInactive(audioSourceToDisable, 0, true));
        }

    public static void Play(ResourceManager.AudioLabel aSelection, float delay = 0)
    {
        if (delay > 0)
        {
            _instance.StartCoroutine(_instance.playDelayed(ResourceManager.audioClips[aSelection], delay));
        }
        else
        {
            _instance.playMain(ResourceManager.audioClips[aSelection]);
        }
    }

    public static void Play(AudioClip aClip, float delay = 0)
    {
        if (delay > 0)
        {
            _instance.StartCoroutine(_instance.playDelayed(aClip, delay));
        }
        else
        {
            _instance.playMain(aClip);
        }
    }




    public static void PlayRepeated(AudioClip audioClip, int iterations)
    {
        float delay = 0f;
        // At most three plays are scheduled, each 0.1 s after the last, and even the first is
        // delayed: five iterations give plays at 0.1, 0.2 and 0.3 s.
        for (int i = 0; i < Mathf.Clamp(iterations, 0, 3); i++)
        {
            _instance.StartCoroutine(_instance.playDelayed(audioClip, delay += 0.1f));
        }
    }

    IEnumerator playDelayed(AudioClip audioClip, float delay)
    {
        yield return new WaitForSeconds(delay);

        // The audio-enabled flag and the pitch are read when the delay ends, not when the play was
        // requested.
        playMain(audioClip);
    }

    void playMain(AudioClip audioClip)
    {
        if (GameData.audioEnabled)
        {
            // When the pool is empty, the clip is dropped rather than waiting or cutting off
            // another sound.
            AudioSource newFreeAudioSource = GetFreeAudioSource();

            if (newFreeAudioSource == null)
            {
                return;
            }

            newFreeAudioSource.pitch = GlobalPitchSetting;

            newFreeAudioSource.clip = audioClip;

            // The source returns to the pool once the clip's length at this pitch has passed: at
            // pitch 0.5 a 1 s clip takes 2 s.
            StartCoroutine(delayedSetInactive(newFreeAudioSource, audioClip.length / GlobalPitchSetting, false));
            newFreeAudioSource.Play();
        }
    }

    IEnumerator delayedSetInactive(AudioSource audioSourceToSetInactive, float seconds, bool isInterruptible = false)
    {
        if (audioSourceToSetInactive == null)
        {
            yield break;
        }

        // The return pool is picked by the flag alone; the source carries no record of which pool
        // it came from.
        List<AudioSource> AudioSourcePoolToUse = AudioSourcePool;

        if (isInterruptible)
        {
            AudioSourcePoolToUse = InterruptableAudioSourcePool;
        }

        yield return new WaitForSeconds(seconds);

        audioSourceToSetInactive.Stop();
        audioSourceToSetInactive.loop = false;
        audioSourceToSetInactive.gameObject.SetActive(false);

        AudioSourcePoolToUse.Add(audioSourceToSetInactive);
    }

    AudioSource GetFreeAudioSource(bool interruptableAudioSource = false)
    {
        List<AudioSource> AudioSourcePoolToUse = AudioSourcePool;

        if (interruptableAudioSource)
        {
            AudioSourcePoolToUse = InterruptableAudioSourcePool;
        }

        if (AudioSourcePoolToUse.Count > 0)
        {
            // The first entry is the one returned longest ago, since returns are appended; it is
            // activated before being handed out.
            AudioSource retAudioSource = AudioSourcePoolToUse.First();

            AudioSourcePoolToUse.Remove(retAudioSource);
            retAudioSource.gameObject.SetActive(true);

            return retAudioSource;
        }
        else
        {
            return null;
        }
    }



    public static void PlayRunicRemove()
    {
        if (_instance.RunicRemove.Length == 0)
        {
            _instance.RunicRemove = new AudioClip[3];
            _instance.RunicRemove[0] = Resources.Load("Audio/PrestigeAndRunic/RunicRemove1") as AudioClip;
            _instance.RunicRemove[1] = Resources.Load("Audio/PrestigeAndRunic/RunicRemove2") as AudioClip;
            _instance.RunicRemove[2] = Resources.Load("Audio/PrestigeAndRunic/RunicRemove3") as AudioClip;
        }
        Play(_instance.RunicRemove[UnityEngine.Random.Range(0, _instance.RunicRemove.Length)], 0);
    }

    public static void PlayRunicAdd()
    {
        if (_instance.RunicAdd == null)
        {
            _instance.RunicAdd = Resources.Load("Audio/PrestigeAndRunic/RunicPopupAdd") as AudioClip;
        }

        Play(_instance.RunicAdd, 0);
    }
}
