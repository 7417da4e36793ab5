/*
 * Summons a burst of asteroid mobs each time the pickaxe power event reports the Active state. It
 * plays the summon clip, waits one second, then calls MobControllerNew.SummonMob AsteroidToSpawn
 * times, pausing between calls.
 */
using UnityEngine;
using System.Collections;

public class AsteroidPickaxeScript : MonoBehaviour {

    [SerializeField]
    int AsteroidToSpawn;
    [SerializeField]
    float DelayBetweenAsteroidInSeconds;
    [SerializeField]
    private AudioClip asteroidSummon;

    /// <summary>
    /// Built once in Start from the serialized delay and reused by every summon loop, so later
    /// changes to DelayBetweenAsteroidInSeconds do not take effect.
    /// </summary>
    WaitForSeconds asteroidMidSummonDelay;

    // Use this for initialization
    void Start () {
    
        asteroidMidSummonDelay = new WaitForSeconds(DelayBetweenAsteroidInSeconds);
        PickaxePowerController.PickaxePowerEvent += CheckPowerEvent;
    }

    void OnDestroy() {
       PickaxePowerController.PickaxePowerEvent -= CheckPowerEvent;
    }

    void CheckPowerEvent (PickaxePowerController.PowerState pState) {
        if (pState == PickaxePowerController.PowerState.Active)
        {
            StartCoroutine(spawnAsteroid());
        }
    }

    IEnumerator spawnAsteroid()
    {
        AudioManager.Play(asteroidSummon);
        yield return new WaitForSeconds(1f);

        for (int i = 0; i < AsteroidToSpawn; i++)
        {
            MobControllerNew.SummonMob(MobType.Asteroid, 1, true);
            yield return asteroidMidSummonDelay;
        }
    }
}
