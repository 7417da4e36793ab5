/*
 * Applies one stat modifier to the player, tagged with AbilityOrigin, for about Duration seconds,
 * then destroys its own object, and OnDestroy removes the modifier. RefreshStatusEffect restarts
 * the countdown and reapplies StatIncrementValue.
 */
using System.Collections;
using UnityEngine;

public class StatusEffect : MonoBehaviour {

    public float Duration;
    public float CurrentDuration;
    public float StatIncrementValue;
    public Stat StatToModify;
    public AbilityType AbilityOrigin;

    WaitForSeconds delayLoop = new WaitForSeconds(1f);

    void Start() {

        RefreshStatusEffect();

    }

    public void RefreshStatusEffect() {

        StopAllCoroutines();

        CurrentDuration = Duration;

        StatController.UpdatePlayerStat(StatToModify, AbilityOrigin, StatIncrementValue);

        StartCoroutine(countDownDestroy());

    }

    IEnumerator countDownDestroy() {
        // A fractional Duration rounds up: 2.5 gives three one-second waits.
        for (int i = 0; i < Duration; i++) {
            CurrentDuration--;
            yield return delayLoop;
        }

        Destroy(gameObject);

    }

    void OnDestroy() {

        StatController.RemoveStatModifier(StatToModify, AbilityOrigin);

    }

}
