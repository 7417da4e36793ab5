/*
 * Drives one tappable mob from spawn to removal. Start loads health and a random sprite, then
 * SummonWave moves the mob in with LeanTween according to its animation type and arms a fail
 * timer. Update turns each new mouse press on this collider into RegisterHit, which counts down
 * total and per-wave health, awards blocks and either ends the mob or fades the wave and summons
 * the next one. If the fail timer runs out first, the wave fades and Fail runs. Every path ends in
 * CleanUp, which hands the object back to MobData and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using M8;

public class MobGameObject : MonoBehaviour {
    public MobData MobDataToUse;
    /// <summary>
    /// Only index 0 of each range array is read; its y sets the vertical spawn band.
    /// </summary>
    public Vector3[] startPositionRanges; //0-start;1-end
    public Vector3[] endPositionRanges; //0-start;1-end
    /// <summary>
    /// Indexed by the 0 or 1 side roll in SummonWave, so it needs two entries when the mob spins or
    /// uses WaveAway.
    /// </summary>
    public Vector3[] StartRotationAngles;

    public SpriteRenderer MobSpriteRenderer = null;
    public Collider2D thisCollider = null;
    public List<Pickaxe> PickaxesWeakAgainst;
    public Animation AnimationInstance = null;

    /// <summary>
    /// Total taps before the mob is beaten, across all waves.
    /// </summary>
    private int CurrentTapHealth = 0;
    private int CurrentWaveNumber = 1;
    /// <summary>
    /// Taps left in the current WaveAway wave; RegisterHit resets it to TapHealthPerWave after each
    /// beaten wave.
    /// </summary>
    private int CurrentWaveHealth = 0;

    private WaitForSeconds HitWaitForSeconds = new WaitForSeconds(0.05f);
    /// <summary>
    /// Latches while the button is held, so a held press counts as one hit until it is released.
    /// </summary>
    private bool registerHitInProgress = false;
    /// <summary>
    /// Set by CheckIfNotTapped; once true, WaveFadeAway returns at once, so no later fade or
    /// callback starts.
    /// </summary>
    private bool mobFailed = false;
    /// <summary>
    /// Cleared by a fail or by EndMob; SummonWave does nothing while it is false.
    /// </summary>
    private bool mobActive = false;

    private float lastTouchTime;

    private Vector3 StartPositionCalculated;
    private Vector3 EndPositionCalculated;
    /// <summary>
    /// The off-screen spawn point; a WaveAway mob that is not beaten retreats here.
    /// </summary>
    private Vector3 StartPositionedTweenedFrom;
    private Vector3 StartRotationCalculated;

    /// <summary>
    /// The running not-tapped timer; it is kept so it can be stopped before a new one starts or
    /// when a wave is beaten.
    /// </summary>
    private Coroutine FailCoroutineCheck;
    /// <summary>
    /// Chosen once in Start so that the hit and default sprites use the same index in both arrays.
    /// </summary>
    private int MobSpriteToUseIndex;

    /// <summary>
    /// Every instance reads the mouse on its own, so all setup must be done before the first
    /// Update.
    /// </summary>
    void Start()
    {
        CurrentTapHealth = MobDataToUse.TotalTapHealth;
        CurrentWaveHealth = MobDataToUse.TapHealthPerWave;
        MobSpriteToUseIndex = Random.Range(0, MobDataToUse.MobDefaultTexture.Length);
        MobSpriteRenderer.sprite = MobDataToUse.MobDefaultTexture[MobSpriteToUseIndex];
        mobActive = true;

        SummonWave();

        if (GameData.vibrateCreepEnabled) {
            InputController.Vibrate();
        }
    }

    private void Update()
    {
        // Only FlyBy mobs spin; SpinSpeed is in degrees per second because it is scaled by
        // deltaTime.
        if(MobDataToUse.SpinSpeed > 0f && MobDataToUse.MobAnimation == MobAnimationType.FlyBy)
        {
            this.transform.Rotate(0f, 0f, MobDataToUse.SpinSpeed * Time.deltaTime);
        }

        if(Input.GetMouseButton(0) && !registerHitInProgress)
        {
            registerHitInProgress = true;
            // A press within 0.8 of a fixed timestep after the last one is ignored; with the
            // default 0.02 s step that is 0.016 s.
            if (Time.time - lastTouchTime > (Time.fixedDeltaTime * 0.8f)) {
                // A zero-direction ray from the touch point returns whichever 2D collider lies
                // under it; only a hit on this mob's own transform counts.
                RaycastHit2D hit = Physics2D.Raycast(UnityEngine.Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit != null && hit.collider != null)
                {
                    if(hit.transform == this.transform)
                    {
                        RegisterHit(hit.point);
                    }
                }
                lastTouchTime = Time.time;
            }
        }
        else if (!Input.GetMouseButton(0) && registerHitInProgress)
        {
            registerHitInProgress = false;
        }
    }

    /// <summary>
    /// Each call starts one wave: intro sound, reset colour, enabled collider, then placement and
    /// motion by animation type.
    /// </summary>
    private void SummonWave()
    {
        if(!mobActive) { return; }

        float durationOfMob = MobDataToUse.Duration;
        // Until the player has won one creep fight, waves show a hint and last three times as
        // long. CurrentWaveNumber 1 and 5 or more show the default text, 2–3 show "Keep Tapping!"
        // and 4 shows "Almost there!".
        if (MobDataToUse.MobType == MobType.Creep && RecordsController.GetIntRecord(Record.MobCreepWins) < 1) {
            switch (CurrentWaveNumber) {
            case 2:
            case 3:
                UITextInfoModal.CreateModal ("Keep Tapping!", false);
                break;
            case 4:
                UITextInfoModal.CreateModal ("Almost there!", false);
                break;
            default:
                UITextInfoModal.CreateModal ("Quick! Tap the Creep!", false);
                break;
            }
            durationOfMob = MobDataToUse.Duration * 3;
        }

        AudioManager.Play(MobDataToUse.IntroEffect[Random.Range(0, MobDataToUse.IntroEffect.Length)]);

        MobSpriteRenderer.color = MobDataToUse.DefaultColor;
        thisCollider.enabled = true;

        // Defined animations play a random clip and return here, so no position is set and no fail
        // timer is started by this method.
        if(MobDataToUse.MobAnimation == MobAnimationType.DefinedAnimation)
        {
            if(AnimationInstance != null && MobDataToUse.AnimationClips != null)
            {
                AnimationInstance.clip = MobDataToUse.AnimationClips[Random.Range(0, MobDataToUse.AnimationClips.Length)];
                AnimationInstance.Play();
            }

            return;
        }

        // The spawn and exit heights are each drawn at random within plus or minus |y| of the
        // start range, scaled by ScreenYRangePercent as a percentage.
        float yPos = Mathf.Abs(startPositionRanges[0].y);
        StartPositionCalculated = new Vector3(startPositionRanges[0].x, Random.Range(-(yPos * MobDataToUse.ScreenYRangePercent/100), yPos * (MobDataToUse.ScreenYRangePercent/100)), startPositionRanges[0].z);
        EndPositionCalculated = new Vector3(endPositionRanges[0].x, Random.Range(-(yPos * (MobDataToUse.ScreenYRangePercent / 100)), yPos * (MobDataToUse.ScreenYRangePercent / 100)), endPositionRanges[0].z);

        // Half of the time the start and end points swap so the mob enters from either side;
        // sideIndex also picks the matching start rotation.
        int sideIndex = Random.Range(0, 2);
        if (sideIndex > 0)
        {
            Vector3 temp = StartPositionCalculated;
            StartPositionCalculated = EndPositionCalculated;
            EndPositionCalculated = temp;
        }

        // Otherwise StartRotationCalculated keeps its earlier value, which is zero until it is
        // first set.
        if (MobDataToUse.SpinSpeed > 0f
             || MobDataToUse.MobAnimation == MobAnimationType.WaveAway)
        {
            StartRotationCalculated = StartRotationAngles[sideIndex];
        }
        
        gameObject.transform.eulerAngles = StartRotationCalculated;

        // x + x doubles x, spawning the mob off screen at twice the configured x.
        gameObject.transform.position = new Vector3(StartPositionCalculated.x + StartPositionCalculated.x, StartPositionCalculated.y, StartPositionCalculated.z);
        // Saved so that an unbeaten WaveAway mob can move back out to the same off-screen point.
        StartPositionedTweenedFrom = this.transform.position;
        if (MobDataToUse.MobAnimation == MobAnimationType.FlyBy)
        {
            // FlyBy also doubles the exit x, so the mob crosses the whole screen and leaves on the
            // far side.
            EndPositionCalculated = new Vector3(EndPositionCalculated.x + EndPositionCalculated.x, EndPositionCalculated.y, EndPositionCalculated.z);
        }

        if(MobDataToUse.MobAnimation == MobAnimationType.FlyBy)
        {
            // FlyBy gets the whole duration to cross; the fail check then runs with no further
            // wait, once the crossing ends.
            LeanTween.move(gameObject, EndPositionCalculated, durationOfMob)
                .setOnComplete(() =>
                {
                    if (FailCoroutineCheck != null)
                    {
                        StopCoroutine(FailCoroutineCheck);
                    }
                    FailCoroutineCheck = StartCoroutine(CheckIfNotTapped(0f));
                });
        }
        else if(MobDataToUse.MobAnimation == MobAnimationType.WaveAway)
        {
            if (FailCoroutineCheck != null)
            {
                StopCoroutine(FailCoroutineCheck);
            }
            // WaveAway slides in for 0.5 s to the calculated on-screen point, and only then starts
            // the timer for durationOfMob seconds.
            LeanTween.move(gameObject, StartPositionCalculated, 0.5f)
                .setOnComplete(() =>
                {
                    FailCoroutineCheck = StartCoroutine(CheckIfNotTapped(durationOfMob));
                });
        }
    }

    /// <summary>
    /// Runs out when a wave goes untapped. A beaten WaveAway wave stops this timer in RegisterHit
    /// before it can fire.
    /// </summary>
    private IEnumerator CheckIfNotTapped(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if(CurrentWaveHealth >= 0f)
        {
            if(MobDataToUse.FailFadeOutEffect != null)
            {
                AudioManager.Play(MobDataToUse.FailFadeOutEffect);
            }

            // mobFailed is set after this call, because WaveFadeAway returns early once it is
            // true; that flag also stops any later fade.
            WaveFadeAway(Fail, false);

            mobFailed = true;
            mobActive = false;
        }
    }

    /// <summary>
    /// Flashes the hit colour and, if hit sprites exist, the hit sprite at the same index, for 0.05
    /// s, then restores both defaults.
    /// </summary>
    private IEnumerator RegisterHitColorForSeconds(Color color)
    {
        if(MobDataToUse.MobHitTexture != null && MobDataToUse.MobHitTexture.Length > 0)
        {
            MobSpriteRenderer.sprite = MobDataToUse.MobHitTexture[MobSpriteToUseIndex];
        }

        MobSpriteRenderer.color = color;
        yield return HitWaitForSeconds;
        MobSpriteRenderer.color = MobDataToUse.DefaultColor;
        MobSpriteRenderer.sprite = MobDataToUse.MobDefaultTexture[MobSpriteToUseIndex];
    }

    /// <summary>
    /// A 0-to-0 tween is used only as a 0.2 s per-frame timer; each frame the mob is placed up to
    /// 0.03 units off its rest position.
    /// </summary>
    private void ShakeTransform()
    {
        Vector3 shakeOffset = new Vector3();
        Vector3 restPosition = this.transform.localPosition;

        LeanTween.value(0, 0, 0.2f)
            .setOnUpdate((float value) =>
            {
                // Unity's overloaded null check stops the callback from touching a destroyed mob.
                if(this != null)
                {
                    shakeOffset.x = (Random.insideUnitCircle * 0.03f).x;
                    shakeOffset.y = (Random.insideUnitCircle * 0.03f).y;
                    transform.localPosition = restPosition + shakeOffset;
                }
            });
    }

    /// <summary>
    /// Disables the collider, then runs the callback when the exit motion ends. A beaten wave drops
    /// 1 unit and fades over 0.5 s. An unbeaten FlyBy fades in place. An unbeaten WaveAway retreats
    /// to its spawn point. Other cases start no tween and never run the callback.
    /// </summary>
    private void WaveFadeAway(System.Action callback, bool defeatedTheWave)
    {
        if (mobFailed) { return; }
        thisCollider.enabled = false;

        if (defeatedTheWave)
        {
            AudioManager.Play(MobDataToUse.DeathEffect);

            Vector3 targetPosition = new Vector3(transform.position.x, transform.position.y - 1);
            LeanTween.move(gameObject, targetPosition, 0.5f)
                .setOnComplete(() =>
                {
                    callback();
                });
            LeanTween.value(1f, 0f, 0.5f)
                .setOnUpdate((float value) =>
                {
                    if(MobSpriteRenderer != null)
                    {
                        MobSpriteRenderer.color = new Color(MobSpriteRenderer.color.r, MobSpriteRenderer.color.g, MobSpriteRenderer.color.b, value);
                    }
                });
        }
        else if(MobDataToUse.MobAnimation == MobAnimationType.FlyBy)
        {
            LeanTween.value(1f, 0f, 0.5f)
                .setOnUpdate((float value) =>
                {
                    if (MobSpriteRenderer != null)
                    {
                        MobSpriteRenderer.color = new Color(MobSpriteRenderer.color.r, MobSpriteRenderer.color.g, MobSpriteRenderer.color.b, value);
                    }
                })
                .setOnComplete(() =>
                {
                    callback();
                });
        }
        else if(MobDataToUse.MobAnimation == MobAnimationType.WaveAway)
        {
            LeanTween.move(gameObject, StartPositionedTweenedFrom, 0.5f)
                .setOnComplete(() =>
                {
                    callback();
                });
        }
    }
    
    /// <summary>
    /// Public, so the mob can also be ended from outside; it clears mobActive so no further wave is
    /// summoned, spawns the end effect and cleans up.
    /// </summary>
    public void EndMob()
    {
        mobActive = false;
		if (MobDataToUse.EndEffect != null)
        {
            Object.Instantiate(MobDataToUse.EndEffect);
        }
        CleanUp();
    }

    private void Fail()
    {
        if(MobDataToUse.FailEffect != null)
        {
            AudioManager.Play(MobDataToUse.FailEffect);
        }

        CleanUp();
    }

    /// <summary>
    /// Tween callbacks can arrive after destruction, so the guards make a second call do nothing.
    /// </summary>
    private void CleanUp()
    {
        if(this != null && MobDataToUse != null && gameObject != null)
        {
            MobDataToUse.CleanUpMob(gameObject);
            Destroy(gameObject);
        }
    }
        
    /// <summary>
    /// Each hit flashes the mob, plays a random hit sound, removes one total tap (and one wave tap
    /// for WaveAway), and beats the mob outright if the active pickaxe is in PickaxesWeakAgainst.
    /// </summary>
    private void RegisterHit(Vector2 locationOfHit)
    {
        StartCoroutine(RegisterHitColorForSeconds(MobDataToUse.HitColor));
        if(MobDataToUse.MobAnimation == MobAnimationType.WaveAway)
            ShakeTransform();

        AudioManager.Play(MobDataToUse.HitEffects[Random.Range(0, MobDataToUse.HitEffects.Length)]);

        if(MobDataToUse.MobAnimation == MobAnimationType.WaveAway)
        {
            CurrentWaveHealth--;
        }
        CurrentTapHealth--;
        if (PickaxesWeakAgainst.Contains(PickaxeController.ActivePickaxe))
        {
            CurrentTapHealth = 0;
        }

        if(CurrentTapHealth <= 0)
        {
            if (MobDataToUse.ShouldAwardCurrency)

            {
                // Roll a blocktype from the available blocktypes, weighted by it's weight attribute
                int blockCount;
                // Entries that always drop are left out of the weight total and are awarded on
                // every kill.
                int maxWeight = 0;
                foreach (BlockIndexQuantityMap award in MobDataToUse.BlockTypeAward) {
                    if (!award.ShouldAlwaysDrop) {
                        maxWeight += award.Weight;
                    }
                }
                // Next's upper bound is exclusive. With weights 3 and 1 the total is 4; a roll of
                // 3 fails the first entry (3 < 3 is false, leaving 0) and picks the second (0 <
                // 1).
                int weightRoll = ResourceManager.rand.Next(0, maxWeight);
                bool blockTypeFound = false;

                for (int i = 0; i < MobDataToUse.BlockTypeAward.Count; i++) {
                    BlockIndexQuantityMap award = MobDataToUse.BlockTypeAward[i];
                    if (!award.ShouldAlwaysDrop) {
                        // Once one weighted entry is chosen, the rest are skipped, but any
                        // always-drop entries after it are still paid out.
                        if (blockTypeFound) {
                            continue;
                        }

                        if (weightRoll < award.Weight) {
                            blockTypeFound = true;
                        } else {
                            weightRoll -= award.Weight;
                            continue;
                        }
                    }

                    if (award.NumberRange.Min != award.NumberRange.Max) {
                        // Unity's integer Random.Range leaves out Max, so a 2–5 range yields 2, 3
                        // or 4.
                        blockCount = Random.Range(award.NumberRange.Min, award.NumberRange.Max);
                    } else {
                        blockCount = award.NumberRange.Min;
                    }


                    int blockAwarded = MobControllerNew.AwardBlocksFromMob(award.BlockIndexToUse, blockCount);
                    MobControllerNew.BlockDropAnimation(award.BlockIndexToUse, blockAwarded, locationOfHit);
                }
            }

            if(MobDataToUse.MobAnimation == MobAnimationType.WaveAway)
            {
                // Ends the mob at once, which clears mobActive; the wave check below then fades
                // it, but the SummonWave callback returns early.
                EndMob();
                if(MobDataToUse.EndExplosionEffect != null)
                    AudioManager.Play(MobDataToUse.EndExplosionEffect);
            }
            else if (MobDataToUse.MobAnimation == MobAnimationType.FlyBy)
            {
                // The fade's callback is EndMob, so the mob is destroyed only after it has faded
                // out.
                WaveFadeAway(EndMob, false);
                if (MobDataToUse.EndExplosionEffect != null)
                    AudioManager.Play(MobDataToUse.EndExplosionEffect);
            }
            else if (MobDataToUse.MobAnimation == MobAnimationType.DefinedAnimation)
            {
                EndMob();
            }
            MobControllerNew.UpdateMobTrackers(MobDataToUse.MobType);
        }

        if(MobDataToUse.MobAnimation == MobAnimationType.WaveAway)
        {
            // A wave is beaten when its taps reach zero; the counter is reset and
            // CurrentWaveNumber is increased before the 0.5 s fade, so SummonWave reads the next
            // number.
            if(CurrentWaveHealth <= 0)
            {
                // The beaten wave's fail timer stops now, not after the fade.
                if (FailCoroutineCheck != null)
                {
                    StopCoroutine(FailCoroutineCheck);
                }
                CurrentWaveHealth = MobDataToUse.TapHealthPerWave;
                WaveFadeAway(SummonWave, true);
                CurrentWaveNumber++;
            }
        }
    }
}
