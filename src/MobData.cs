using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One kind of mob: its health and waves, movement, sprites, colours and sounds, and the blocks it
/// awards when beaten; also where it spawns (no biome listed: anywhere), the records its wins raise
/// and whether it is a boss. A creep comes in variants, each its own MobData.
/// </summary>
public class MobData : ScriptableObject
{
    public MobType MobType;
    public MobAnimationType MobAnimation;
    public int TotalTapHealth;
    public int TapHealthPerWave;
    public float Duration;
    public float SpinSpeed;
    public float ScreenYRangePercent;
    public int CurrentMobWeight;

    public Sprite[] MobDefaultTexture;
    public Sprite[] MobHitTexture;
    public AnimationClip[] AnimationClips;
    public Color DefaultColor;
    public Color HitColor;
    public GameObject EndEffect;

    public AudioClip[] IntroEffect;
    public AudioClip[] HitEffects;
    public AudioClip DeathEffect;
    public AudioClip FailEffect;
    public AudioClip FailFadeOutEffect;
    public AudioClip EndExplosionEffect;

    public bool ShouldAwardCurrency;
    public List<BlockIndexQuantityMap> BlockTypeAward;

    public Biomes[] SpawnBiomes = new Biomes[0];
    public Record[] WinRecords = new Record[0];
    public bool IsBoss;

    /// <summary>
    /// The mob leaves the screen (beaten or failed).
    /// </summary>
    public void CleanUpMob(GameObject mob)
    {
        MobControllerNew.MobRemoved(mob);
    }
}
