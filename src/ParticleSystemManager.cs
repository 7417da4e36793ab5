/*
 * Scene singleton that spawns one-off particle prefabs and resets gravity on every biome change. A
 * second instance destroys its own GameObject in Awake. The kept instance subscribes to
 * BiomeChange in Start and applies the current biome at once.
 */
using UnityEngine;

public class ParticleSystemManager : MonoBehaviour
{
    private static ParticleSystemManager _instance = null;
    public static ParticleSystemManager Instance => _instance;

    [SerializeField]private GameObject CreepParticleSystem;
    [SerializeField]private GameObject PickUnlockStars;

    private void Awake()
    {
        if(_instance != null)
        {
            Destroy(gameObject); 
        }
        else
        {
            _instance = this;
        }
    }

    private void Start()
    {
        BiomeController.BiomeChange += OnBiomeChange;
        OnBiomeChange();
    }

    private void OnDestroy()
    {
        BiomeController.BiomeChange -= OnBiomeChange;
    }
    
    
    private void OnBiomeChange()
    {
        UpdateGravity();
    }
    
    private void UpdateGravity()
    {
        // Moon, Ocean and Mars keep whatever CurrentBiomeGravity was set elsewhere; every other
        // biome resets it to the constant before GameData.UpdateGravity applies it.
        if (BiomeController.CurrentBiome.biomeLocation != Biomes.Moon &&
            BiomeController.CurrentBiome.biomeLocation != Biomes.Ocean &&
            BiomeController.CurrentBiome.biomeLocation != Biomes.Mars)
        {
            GameData.CurrentBiomeGravity = GameData.GRAVITY_CONSTANT;
        }

        GameData.UpdateGravity();
    }
    
    public void OnCreepExplosion()
    {
        // At quality level 0 no creep explosion effect is spawned.
        if (GameData.gfxQualitySetting > 0)
        {
            Instantiate(CreepParticleSystem);
        }
    }

    public void OnPickaxeUnlock()
    {
        Instantiate(PickUnlockStars);

    }
}
