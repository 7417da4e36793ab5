using System.Collections;
using UnityEngine;

public class BiomeEffectTransitionChild : MonoBehaviour
{
	/// <summary>
	/// The start up time, it being 'initialized' I say 'initialized' because some visuals may differ depending on your device specs
	/// </summary>
	public float StartUpTime;
	/// <summary>
	/// The audio clip to play when this is instantiated
	/// </summary>
	public AudioClip AudioClipToPlay;
	/// <summary>
	/// The delay before script plays the audio clip from start up up 
	/// </summary>
	public float AudioClipDelayPlaySeconds;
	/// <summary>
	/// The low quality that fades as opposed to instantiating a particle
	/// </summary>
	public Color LowQualityFadeColor;

	/// <summary>
	/// The delay before destroy.
	/// </summary>
	public float DelayBeforeDestroy = 1f;

	/// <summary>
	/// The game object effect
	/// </summary>
	public GameObject GameObjectEffect;

	/// <summary>
	/// The game object to instantiate (e.i. particle system that has MatchMeshAnimator + attr)
	/// </summary>
	public GameObject GameObjectToInstantiate;

	/// <summary>
	/// The time to disable.
	/// </summary>
	public float TimeToDisable;
	
	/// <summary>
	/// The low quality wait.
	/// </summary>
	public float LowQualityWait;

	/// <summary>
	/// The use fade for low quality.
	/// </summary>
	public bool UseFadeForLowQuality;

	// Use this for initialization
	void Start()
	{
		// The effect starts hidden, so low-quality fade mode never shows it.
		if(GameObjectEffect != null)
		{
			GameObjectEffect.SetActive(false);
		}

		if(GameObjectToInstantiate != null)
		{
			Instantiate(GameObjectToInstantiate);
		}

		if(AudioClipToPlay != null)
		{
			AudioManager.Play(AudioClipToPlay,AudioClipDelayPlaySeconds);
		}

		// At quality 0 with fade enabled, a screen fade replaces the effect and TimeToDisable is
		// ignored.
		if(GameData.gfxQualitySetting == 0 && UseFadeForLowQuality)
		{
			StartCoroutine(DelayFade());
		}
		else
		{
			if(GameObjectEffect != null)
			{
				GameObjectEffect.SetActive(true);
			}

			if (TimeToDisable > 0)
			{
				StartCoroutine (DelayDisable ());
			}

		}
	}

	/// <summary>
	/// Assumes GameObjectEffect is set whenever TimeToDisable is positive.
	/// </summary>
	IEnumerator DelayDisable()
	{
		yield return new WaitForSeconds(TimeToDisable);

		GameObjectEffect.SetActive(false);
	}

	IEnumerator DelayFade()
	{
		yield return new WaitForSeconds(LowQualityWait);

		// Fades to LowQualityFadeColor in 0.25 s and holds for 0.5 s.
		FadeGUI.FadeInWithHold(.25f, .5f, LowQualityFadeColor);

	}

}
