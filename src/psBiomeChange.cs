/*
 * Plays the biome transition effect. After an optional delay it tints the shared particle system
 * and plays the biome's sound, or spawns a dedicated effect for Mesa and Ocean. After a further
 * half-second pause it resets block cracks and commits the new biome to BiomeController. Because
 * the biome is set only at the end, the old biome stays current for the delay plus at least 0.5
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class psBiomeChange : MonoBehaviour 
{
    [SerializeField] private AudioClip plainBiomeAudioEffect;
    [SerializeField] private AudioClip desertBiomeAudioEffect;
    [SerializeField] private AudioClip snowBiomeAudioEffect;
    [SerializeField] private AudioClip caveBiomeAudioEffect;
    [SerializeField] private AudioClip netherBiomeAudioEffect;
    [SerializeField] private AudioClip mesaBiomeAudioEffect;
    [SerializeField] private AudioClip jungleBiomeAudioEffect;
    [SerializeField] private AudioClip moonBiomeAudioEffect;
    [SerializeField] private AudioClip winterBiomeAudioEffect;
    public ParticleSystem biomePS;

    private bool shouldPlayDefaultParticleSystem = true;

    public void changeBiome(Biomes rBiome, float delay = 0)
    {
        StartCoroutine(psChangeBiome(rBiome, delay));
    }

    IEnumerator psChangeBiome(Biomes rBiome, float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        // During Winter or NewYear, the seasonal snowfall stops on a change to any biome other
        // than Snow.
        if (GameData.ACTIVE_SEASON == SpecialEvent.Winter || GameData.ACTIVE_SEASON == SpecialEvent.NewYear)
        {
            if (rBiome != Biomes.Snow)
            {
                ResourceManager.particleSnowFall.Stop();
            }
        } 

        // MainModule is a struct that acts on biomePS itself, so setting startColor on this copy
        // changes the system.
        ParticleSystem.MainModule mainPS = biomePS.main;
        switch (rBiome)
        {
			case Biomes.Desert:
                mainPS.startColor = new Color(0.87f, 0.87f, 0.4f, 1.0f);
				AudioManager.Play( desertBiomeAudioEffect, 0f);
				break;
			case Biomes.Snow:
                mainPS.startColor = new Color(1.0f, 1.0f, 1.0f);

                // In those seasons Snow plays the winter sound instead of the normal snow sound.
                if (GameData.ACTIVE_SEASON == SpecialEvent.Winter || GameData.ACTIVE_SEASON == SpecialEvent.NewYear)
                {
                    AudioManager.Play( winterBiomeAudioEffect, 0f);
                }
                else
                {
                    AudioManager.Play( snowBiomeAudioEffect, 0f);
                }
				break;
			case Biomes.Cave:
                mainPS.startColor = new Color(0.5f, 0.5f, 0.5f, 1f);
				AudioManager.Play( caveBiomeAudioEffect, 0f);
				break;
			case Biomes.Plain:
                mainPS.startColor = new Color(0.08f, 0.5f, 0f);
				AudioManager.Play( plainBiomeAudioEffect, 0f);
				break;
			case Biomes.Nether:
                mainPS.startColor = new Color(0.32f, 0f, 0.32f);
				AudioManager.Play( netherBiomeAudioEffect, 0f);
				break;
			case Biomes.Mesa:
				// Mesa plays no sound here; it spawns its own effect and waits an extra 0.5 s.
				shouldPlayDefaultParticleSystem = false;
				Instantiate(Resources.Load ("Prefabs/Biomes/MesaBiomeEffect"));
				yield return new WaitForSeconds(0.5f);
				break;
			case Biomes.Jungle:
                mainPS.startColor = new Color(0.49f, 1.0f, 0f);
				AudioManager.Play( jungleBiomeAudioEffect, 0f);
				break;
			case Biomes.Ocean:
				shouldPlayDefaultParticleSystem = false;
				// The Ocean effect is created only while the stored reference is null, so later
				// Ocean changes do not spawn another.
				if(ResourceManager.OceanBiomeEffect == null)
					ResourceManager.OceanBiomeEffect = Instantiate(Resources.Load ("Prefabs/Biomes/OceanBiomeEffect")) as GameObject;
				break;
			case Biomes.Moon:
				shouldPlayDefaultParticleSystem = false;
				// Moon gets no effect or sound here, only a 1.75 s wait.
				yield return new WaitForSeconds(1.75f);		
				break;
			// Any other biome, Mars for example, gets a green tint and the plain-biome sound.
			default:
                mainPS.startColor = new Color(0.0f, 0.5f, 0f);
                AudioManager.Play( plainBiomeAudioEffect, 0f);
				break;
        }

        if(shouldPlayDefaultParticleSystem)
        {
            // At quality 0 a screen fade in the biome colour replaces the particles.
            if (GameData.gfxQualitySetting == 0)
            {
                FadeGUI.FadeInWithHold(0.25f, 0.5f, mainPS.startColor.color);
            }
            else
            {
                biomePS.Play();
            }
        }

        yield return new WaitForSeconds(0.5f);

        BlockLevelManager.Instance.resetCrack();
        BiomeController.SetBiome(rBiome);
        // Restored for the next transition, after Mesa, Ocean or Moon cleared it.
        shouldPlayDefaultParticleSystem = true;
    }

}
