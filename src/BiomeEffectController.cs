/*
 * Keeps one effect object matching the current biome and plays timed transition effects. Start
 * subscribes OnBiomeChange to BiomeController.BiomeChange; on each change it destroys the old
 * effect, loads the new biome's BiomeEffect resource and refreshes gravity. TransitionEffect runs
 * its coroutine on the static Instance, which Awake must have set.
 */
using UnityEngine;
using System.Collections;

public class BiomeEffectController : MonoBehaviour
{
	WaitForSeconds ParticleDelayForDeletion = new WaitForSeconds(1);

	public static BiomeEffectController Instance;
	GameObject CurrentBiomeEffect;
	public GameObject CreepParticleSystem;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		BiomeController.BiomeChange += OnBiomeChange;
		// The biome set before this Start (the load's) gets its effect too.
		OnBiomeChange();
	}

	void OnBiomeChange()
	{
		// A biome with no BiomeEffect resource ends up with no effect once the old one is
		// destroyed.
		GameObject replacementBiomeEffect = Resources.Load("Biomes/" + BiomeController.CurrentBiome.biomeLocation + "/BiomeEffect") as GameObject;
		if(CurrentBiomeEffect != null)
		{
			Destroy(CurrentBiomeEffect);
		}
		if(replacementBiomeEffect != null)
		{
			CurrentBiomeEffect = Instantiate(replacementBiomeEffect);
		}

		GameData.UpdateGravity();
	}

	IEnumerator SpawnBiomeTransitionEffect(Biomes biomeToChange, System.Action callBack)
	{
		GameObject temporaryEffectHolder = Resources.Load("Biomes/" + biomeToChange + "/TransitionEffect") as GameObject;
		if(temporaryEffectHolder == null)
		{
			// Falls back to the Plain transition so that the callback still runs.
			temporaryEffectHolder = Resources.Load("Biomes/" + Biomes.Plain + "/TransitionEffect") as GameObject;
			Debug.LogError("Biome needs a transition!!!");
		}

		temporaryEffectHolder = Instantiate(temporaryEffectHolder);

		BiomeEffectTransitionChild biomeEffectChildScript = temporaryEffectHolder.GetComponent<BiomeEffectTransitionChild>();

		// The callback runs only after the transition's StartUpTime, partway into the effect, and
		// the object is destroyed DelayBeforeDestroy seconds after that.
		yield return new WaitForSeconds(biomeEffectChildScript.StartUpTime);

		if(callBack != null)
		{
			callBack();
		}

		yield return new WaitForSeconds(biomeEffectChildScript.DelayBeforeDestroy);
		Destroy(temporaryEffectHolder);
	}


	public static void TransitionEffect(Biomes biomeToChange, System.Action callBack)
	{
		Instance.StartCoroutine(Instance.SpawnBiomeTransitionEffect(biomeToChange, callBack));
	}

	public static void ExplodeCreepParticleSystem()
	{
		if(GameData.gfxQualitySetting > 0)
		{
			Destroy(Instantiate(Instance.CreepParticleSystem), 5);
		}
	}
}
