/*
 * Runs a slot-machine style reveal that flickers random block icons at a slowing pace, then lands
 * on finalBlock. SetBlock stores the block and starts the coroutine. After startRouletteDelay,
 * each step shows a random valid block, plays a tick, and waits a delay that grows along lerpCurve
 * until rouletteDuration has passed. It then shows the final icon, spawns confetti, fades out,
 * raises OnPopupComplete and removes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIBlockRoullettePopup : UIScreenManager.UIScreen {
	
	public AnimationCurve lerpCurve;

	public Image rouletteImage;
	public CanvasGroup fadeGroup;
	
	public float delayBetweenChangeStart = 0.05f;
	public float delayBetweenChangeEnd = 1.0f;
	public float rouletteDuration = 3.0f;
	public BlockIndex finalBlock;

	public AudioClip onChangeSFX;
	public GameObject ConfettiEffect;
	public float lastBlockSFXdelay = 0.5f;

	public float startRouletteDelay = 1.0f;

	public event System.Action OnPopupComplete;

	public override void Show()
	{
		base.Show();

		LeanTween.alphaCanvas(fadeGroup, 1.0f, 0.5f).setEase( LeanTweenType.easeInCirc );
	}

	public void SetBlock( BlockIndex block ){
		finalBlock = block;
		StartRoulette();
	}

	public void StartRoulette()
	{
		StartCoroutine(DoRoulette());
	}

	IEnumerator DoRoulette()
	{
		yield return new WaitForSeconds(startRouletteDelay);

		// The spin itself uses unscaled time and WaitForSecondsRealtime, so it ignores
		// Time.timeScale; only the opening wait above is scaled.
		float startTime = Time.unscaledTime;
		float timeDiff = Time.unscaledTime - startTime;

		List<BlockIndex> validBlocks = BlockLevelManager.GetValidBlocksThatCanAppearInABiome();

		float nextDelay = 0.0f;
		Sprite targetSprite;

		while( timeDiff < rouletteDuration)
		{
			timeDiff = Time.unscaledTime - startTime;
			float timePercent = timeDiff/rouletteDuration;
			timePercent = lerpCurve.Evaluate(timePercent);

			// With the defaults 0.05 and 1.0, a curve value of 0.5 gives a 0.525 s wait before the
			// next icon.
			nextDelay = Mathf.Lerp( delayBetweenChangeStart, delayBetweenChangeEnd, timePercent );

			BlockIndex randomBlock = validBlocks[Random.Range(0, validBlocks.Count)];
			targetSprite = BlockLevelManager.BlockDataDict[randomBlock].Icon;

			rouletteImage.sprite = targetSprite;
			
			AudioManager.Play(onChangeSFX);

			yield return new WaitForSecondsRealtime(nextDelay);
		}

		AudioManager.Play(onChangeSFX);

		targetSprite = BlockLevelManager.BlockDataDict[finalBlock].Icon;

		rouletteImage.sprite = targetSprite;


		GameLogic.Instance.StartCoroutineWithDelay(() => {
			GameObject.Instantiate(ConfettiEffect);
		}, lastBlockSFXdelay);

		// The fade starts lastBlockSFXdelay + 0.5 s after the final icon (1.0 s with defaults),
		// and CompletePopup runs when it ends.
		LeanTween.alphaCanvas(fadeGroup, 0.0f, 0.5f).setEase( LeanTweenType.easeOutCirc ).setOnComplete(CompletePopup).setDelay(lastBlockSFXdelay + 0.5f);
	}

	/// <summary>
	/// Listeners are told before the screen is removed.
	/// </summary>
	void CompletePopup(){
		if( OnPopupComplete != null )
			OnPopupComplete();

		RemoveSelf();
	}
}
