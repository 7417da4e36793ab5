using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using I2.Loc;

public class UIBossWinModal : UIScreenManager.UIScreen
{
	[SerializeField]
	private CanvasGroup FullModal;
	[SerializeField]
	private CanvasGroup NextTrophyGroup;
	[SerializeField]
	private CanvasGroup NextTrophyGroupBar;
	[SerializeField]
	private CanvasGroup MaxTrophyGroup;
	[SerializeField]
	private RectTransform FullModalRect;
	[SerializeField]
	private RectTransform ProgBarFull;
	[SerializeField]
	private RectTransform ProgBarFill;
	[SerializeField]
	private Text Title;
	[SerializeField]
	private Text Kills;
	[SerializeField]
	private Text NextTrophy;
	[SerializeField]
	private Image TrophyImg;
	[SerializeField]
	private AudioClip LevelUpSfx;
	[SerializeField]
	private AudioClip ProgFillLowSfx;
	[SerializeField]
	private AudioClip ProgFillMedSfx;
	[SerializeField]
	private AudioClip ProgFillHighSfx;
	[SerializeField]
	private Animator AccoladeAnimator;

	private string killsPrefix;
	private string currentKillsStr;
	private string newKillsBigStr;
	private string newKillsStr;

	private AccoladeController.TrophyData tData;

	//this function shows the modal screen and initializes it with the trophy data
	public static void CreateModal(AccoladeController.TrophyData data)
	{
		UIScreenManager.Instance.Show("UIBossWinModal");
		UIBossWinModal Modal = UIScreenManager.Instance.GetScreenComponent<UIBossWinModal>();
		Modal.Initalize(data);
	}

	private void Awake()
	{
		// Hidden at start so StartAnimations can fade it in.
		FullModal.alpha = 0;
	}

	//sets all the initial state of the modal
	public void Initalize(AccoladeController.TrophyData data)
	{
		// Stops a sequence still running from an earlier call before restarting.
		StopAllCoroutines();
		if (GUIextensions.IsLandscape)
		{
			// In landscape, the modal is centred within the left 60 percent of the screen width.
			FullModalRect.anchoredPosition = new Vector2((Screen.width * 0.6f) / 2f - FullModalRect.sizeDelta.x / 2f, FullModalRect.anchoredPosition.y);
		}
		tData = data;
		// Kills.text is kept as the prefix on the first call, before it is replaced below, so a
		// second Initialize on this instance starts from the same prefix.
		if (killsPrefix == null)
			killsPrefix = Kills.text;
		currentKillsStr = killsPrefix + data.CurrentTrophyKills.ToString();
		newKillsBigStr = killsPrefix + "<color=yellow><size=14>" + data.NewTrophyKills.ToString() + "</size></color>";
		newKillsStr = killsPrefix + data.NewTrophyKills.ToString();
		Title.text = data.CurrentTrophyType.ToString() + " Bunny Trophy";

		//in the middle of the animation sequence we'll adjust these, but for now we'll show the current state
		Kills.text = currentKillsStr;
		if (data.IsTrophyMax == false)
		{
			NextTrophy.text = "Next trophy at " + data.NextTrophyKillTarget.ToString() + " wins";
			
			NextTrophyGroup.alpha = 1;
			MaxTrophyGroup.alpha = 0;

			// Fraction of the way between trophy thresholds. With previous 10, next 30 and current
			// 20, the bar is 0.5 full. Equal thresholds divide by zero.
			float barFillPercent = (float)(data.CurrentTrophyKills - data.PrevTrophyKillTarget) / (float)(data.NextTrophyKillTarget - data.PrevTrophyKillTarget);
			ProgBarFill.sizeDelta = new Vector2(barFillPercent * ProgBarFull.sizeDelta.x, ProgBarFill.sizeDelta.y);
		}
		else
		{
			NextTrophyGroup.alpha = 0;
			MaxTrophyGroup.alpha = 1;
		}
		//if Kills equals 0 set the sprite to black to simulate rusty
		TrophyImg.sprite = data.CurrentTrophySprite;
		if (data.CurrentTrophyKills == 0)
			TrophyImg.color = Color.black;
		
		//begin the sequence
		StartCoroutine(StartAnimations());
	}

	//first step of the animation seqence, after a delay, move the modal with a tween from slightly below into place and fade it in
	IEnumerator StartAnimations()
	{
		yield return new WaitForSeconds(1);
		// The current position is recorded as the target, then the modal is moved down by 15
		// percent of its height and tweened back up.
		float FinalY = FullModalRect.anchoredPosition.y;
		FullModalRect.anchoredPosition = new Vector2(FullModalRect.anchoredPosition.x, FullModalRect.anchoredPosition.y - (FullModalRect.sizeDelta.y * 0.15f));
		LeanTween.move(FullModalRect, new Vector3(FullModalRect.anchoredPosition.x, FinalY, 0), 0.5f).setEaseOutBack();
		LeanTween.alphaCanvas(FullModal, 1, 0.5f);
		StartCoroutine(AnimateNewKill());
		// Dismissal is counted from here, about 6 seconds after Initialize. Later steps, including
		// the trophy unlock, must finish within that time.
		StartCoroutine(DismissModal(5));
	}

	//second step, after a delay show the new kill count highlighted in yellow, then the plain count, then start tweening the progress bar
	IEnumerator AnimateNewKill()
	{
		yield return new WaitForSeconds(1);
		Kills.text = newKillsBigStr;
		AudioManager.Play(LevelUpSfx);
		yield return new WaitForSeconds(0.2f);
		Kills.text = newKillsStr;
		if (tData.IsTrophyMax)
			yield break;
		float newWidth;
		AudioClip fillSfx;
		// A new trophy fills the whole bar. Otherwise the fill sound is picked by fraction: below
		// 0.6 low, below 0.9 medium, else high.
		if (tData.IsNewTrophy)
		{
			newWidth = ProgBarFull.sizeDelta.x;
			fillSfx = ProgFillHighSfx;
		}
		else
		{
			float barFillPercent = (float)(tData.NewTrophyKills - tData.PrevTrophyKillTarget) / (float)(tData.NextTrophyKillTarget - tData.PrevTrophyKillTarget);
			newWidth = barFillPercent * ProgBarFull.sizeDelta.x;
			if (barFillPercent < 0.6f)
			{
				fillSfx = ProgFillLowSfx;
			}
			else if (barFillPercent < 0.9f)
			{
				fillSfx = ProgFillMedSfx;
			}
			else
			{
				fillSfx = ProgFillHighSfx;
			}
		}
		AudioManager.Play(fillSfx);
		// The tween starts from the current fill width, so the bar grows from the state set in
		// Initialize.
		LeanTween.value(ProgBarFill.sizeDelta.x, newWidth, 0.5f).setEaseOutCubic().setOnUpdate((float tweenWidth) => {
			ProgBarFill.sizeDelta = new Vector2(tweenWidth, ProgBarFill.sizeDelta.y);
		});

		if (tData.IsNewTrophy)
			yield return StartCoroutine(AnimateNewTrophyUnlock());
		
	}

	//three, if a new trophy is unlocked, play the trophy unlock animation
	IEnumerator AnimateNewTrophyUnlock()
	{
		yield return new WaitForSeconds(0.2f);
		AccoladeAnimator.Play("TrophyUnlock");
	}

	//called from within an animation event
	void UpdateTrophySprite()
	{
		// Undoes the black tint applied when the old trophy had zero kills.
		if (tData.CurrentTrophyKills == 0)
			TrophyImg.color = Color.white;
		TrophyImg.sprite = tData.NewTrophySprite;

		AudioManager.Play(ResourceManager.AudioLabel.ChestItemPickaxe);

		Title.text = tData.NewTrophyType.ToString() + " Bunny Trophy";
	
		LeanTween.alphaCanvas(NextTrophyGroup, 0, 0.5f);

		//if there's another trophy level after this one, fade in the next trophy progress bar. if not, fade in the max level stuff
		if (tData.HasAnotherLevel)
		{
			StartCoroutine(FadeNextTrophyBackIn());
		}
		else
		{
			StartCoroutine(FadeInMaxLevelInfo());
		}
	}

	IEnumerator FadeNextTrophyBackIn()
	{
		yield return new WaitForSeconds(0.55f);
		// Hides the bar part of the group before the group fades back in, so only the new target
		// text reappears.
		NextTrophyGroupBar.alpha = 0;
		NextTrophy.text = "Next trophy at " + tData.NextNextTrophyKillTarget.ToString() + " wins";
		LeanTween.alphaCanvas(NextTrophyGroup, 1, 0.5f);
	}

	IEnumerator FadeInMaxLevelInfo()
	{
		yield return new WaitForSeconds(0.55f);
		LeanTween.alphaCanvas(MaxTrophyGroup, 1, 0.5f);
	}

	//ending animation tweens the modal slightly down while fading it out
	IEnumerator DismissModal(float delay)
	{
		yield return new WaitForSeconds(delay);
		// Drops by 10 percent of its height from wherever it currently sits.
		float FinalY = FullModalRect.anchoredPosition.y - (FullModalRect.sizeDelta.y * 0.1f);
		LeanTween.move(FullModalRect, new Vector3(FullModalRect.anchoredPosition.x, FinalY, 0), 0.5f).setEaseOutSine();
		LeanTween.alphaCanvas(FullModal, 0, 0.5f);
		yield return new WaitForSeconds(1);
		RemoveSelf();
	}
}
