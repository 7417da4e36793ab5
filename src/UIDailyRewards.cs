/*
 * Drives the daily rewards screen. SetData copies a prepared DailyRewardData, builds the gem icon
 * list (all rare blocks up to a clamped biome when the spinner is on, otherwise only the last gem
 * won), spawns one pooled item per day box with staggered fade-ins, and sets localized button and
 * reset-timer text. The main button collects when a reward is pending (saving the streak values to
 * GameData, running that box's reward action, then closing) or simply closes; a background tap
 * closes only when nothing is pending. While the spinner is on, Update cycles the gem icon on one
 * fixed item.
 */
using UnityEngine;
using UnityEngine.Events;
using I2.Loc;
using System;
using System.Collections.Generic;

public class UIDailyRewards : UIScreenManager.UIScreen {
	public GameObject itemTemplate;
	public UIGridLayout gridLayout;

	public CanvasGroup alphaScaler;
	public CanvasGroup buttonAlphaScaler;
	public CanvasGroup timerAlphaScaler;
	//I2
	public Localize buttonText;
	public Localize resetText;
	public LocalizationParamsManager resetTextParam;

	private DailyRewardsGUI.DayRewardBox[] dayBoxes;
	private const int NUM_BOXES_SHOWN = 8;
	private List<UIDailyRewardsItem> m_items = new List<UIDailyRewardsItem>();

	/// <summary>
	/// The spinner and the mystery-block reward both write to m_items at this index, so at least
	/// six boxes must exist when they run.
	/// </summary>
	private const int SPINNER_REWARD_INDEX = 5;
	public Sprite runicImg;
	public Sprite eggImg;

	//data always prompt for what to send and grab when the gui is initilized
	private int changedDayOfYear;
	private int changedDaysRewardedStreak;
	private int changedmaxRewardStreak;
	private bool hasReward;
	private bool resetInLessThanHour;
	private bool roughEstimate;
	private int hoursRemaining;
	
	private int rewardIndex;

	private List<BlockIndex> gemIndexes;
	private List<Sprite> gemImgs;
	private bool spinnerEnabled;
	private const float gemUpdateInterval = 0.25f;
	/// <summary>
	/// Starting full means the first icon swap happens after one interval.
	/// </summary>
	private float gemUpdateTimeLeft = gemUpdateInterval;
	private int gemSpinIndex = 0;

	public void SetData(DailyRewardData data){
		hasReward = data.hasReward;
		changedDayOfYear = data.changedDayOfYear;
		changedDaysRewardedStreak = data.changedDaysRewardedStreak;
		changedmaxRewardStreak = data.changedmaxRewardStreak;
		dayBoxes = data.dayBoxes;
		roughEstimate = data.roughEstimate;
		resetInLessThanHour = data.resetInLessThanHour;
		hoursRemaining = data.hoursRemaining;
		rewardIndex = data.rewardIndex;
		spinnerEnabled = data.spinnerEnabled;

		//fill in gem lists
		if(spinnerEnabled){
			// The biome is the top biome plus one, clamped to 3..12; top biome 0 gives 3, and top
			// biome 15 gives 12.
			gemIndexes = ChestDrops.RareBlocks_UpToBiome((Biomes)Mathf.Clamp(GameData.TopBiomeIndex()+1, 3, 12));
			gemImgs = new List<Sprite>();
			foreach(BlockIndex bi in gemIndexes){
				gemImgs.Add(BlockLevelManager.BlockDataDict[bi].Icon);
			}
		}else{
			// Without the spinner, only the last gem awarded is listed, so the index is reset to
			// match the single entry.
			gemIndexes = new List<BlockIndex>(){(BlockIndex)GameData.lastGemReward};
			gemImgs = new List<Sprite>(){BlockLevelManager.BlockDataDict[(BlockIndex)GameData.lastGemReward].Icon};
			gemSpinIndex = 0;
		}

		//spawn in display boxes
		M8.PoolController.CreatePool("DailyRewardBoxes").AddType(itemTemplate.transform, dayBoxes.Length, dayBoxes.Length, null);
		// m_items is rebuilt from scratch; Update and CloseAnimation walk this list.
		m_items.Clear();
		float popupdelay = 0.1f;
		for(int i = 0; i < dayBoxes.Length; i++){
			Transform boxTransform = M8.PoolController.Spawn("DailyRewardBoxes", itemTemplate.name, itemTemplate.name, gridLayout.transform);
			gridLayout.AddObject(boxTransform);
			UIDailyRewardsItem item = boxTransform.GetComponent<UIDailyRewardsItem>();

			item.dayText.text = dayBoxes[i].dayTitle;
			item.countText.text = dayBoxes[i].countText;
			Sprite img =  null;
			switch(dayBoxes[i].rewardType){
			case DailyRewardType.Chest: 
				img = ChestController.instance.GetDisplayDataForSize(dayBoxes[i].chestRewardSize).sprite;
				break;
			case DailyRewardType.EggBundle:
				img = eggImg;
				break;
			case DailyRewardType.Runic:
				img = runicImg;
				break;
			case DailyRewardType.MysteryBlock:
				// Shows the first gem icon; when the spinner is on, Update replaces it.
				img = gemImgs[0];
				break;
			}
			item.icon.sprite = img;
			item.checkMark.enabled = dayBoxes[i].earned;
			item.alphaScaler.alpha = 0.0f;
			// Each box fades in 0.1 s after the previous one, so box 3 starts at 0.3 s; the fade
			// length reuses gemUpdateInterval, 0.25 s.
			LeanTween.alphaCanvas(item.alphaScaler, 1.0f, gemUpdateInterval).setEase(LeanTweenType.easeOutSine).setDelay(popupdelay*i);
			m_items.Add(item);
		}
		alphaScaler.alpha = 0.0f;
		LeanTween.alphaCanvas(alphaScaler, 1.0f, 0.5f).setEase(LeanTweenType.easeOutSine);
		buttonAlphaScaler.alpha = 0.0f;
		// The button and timer wait until every box has started; with 8 boxes, that is 0.1 × 9 =
		// 0.9 s.
		LeanTween.alphaCanvas(buttonAlphaScaler, 1.0f, 1.0f).setEase(LeanTweenType.easeOutSine).setDelay(popupdelay*(dayBoxes.Length+1));
		timerAlphaScaler.alpha = 0.0f;
		LeanTween.alphaCanvas(timerAlphaScaler, 1.0f, 1.5f).setEase(LeanTweenType.easeOutSine).setDelay(popupdelay*(dayBoxes.Length+1));
		//fill in text
		buttonText.SetTerm(hasReward?"UI_POPUP/RESPONSE_COLLECT":"UI_POPUP/RESPONSE_DISMISS");
		if(resetInLessThanHour){
			resetText.SetTerm("UI_POPUP/DAILY_RESETSOON");
		}else{
			resetText.SetTerm("UI_POPUP/DAILY_RESET");
			// The hours parameter is filled only for the longer-reset term.
			resetTextParam.SetParameterValue("HOURS", hoursRemaining.ToString(), true);
		}	
	}
	
	public void OnMainButtonPress(){
		if(hasReward){
			CollectClicked();
		}else{
			CloseAnimation();
		}
	}

	public void OnBackgroundPress(){
		// While a reward is pending, background taps do nothing, so the reward can only be taken
		// through the main button.
		if(!hasReward){
			CloseAnimation();
		}
	}
	
	void CollectClicked(){
		// The streak values are saved and the main GUI reset before the reward action runs.
		GameData.lastDailyDayRewarded = changedDayOfYear;
		GameData.daysRewardedStreak = changedDaysRewardedStreak;
		GameData.maxRewardStreak = changedmaxRewardStreak;
		ResourceManager.mainGUI.returnToDefaultGUI();

		// rewardIndex picks the box whose action grants today's reward.
		dayBoxes[rewardIndex].rewardAction();
		CloseAnimation();
	}
	
	void CloseAnimation(){
		float aniTime = 0.50f;
		LeanTween.alphaCanvas(alphaScaler, 0.0f, aniTime).setEase(LeanTweenType.easeOutSine);

		for(int i = 0; i < m_items.Count; i++)
			LeanTween.alphaCanvas(m_items[i].alphaScaler, 0.0f, aniTime).setEase(LeanTweenType.easeOutSine);

		LeanTween.alphaCanvas(buttonAlphaScaler, 0.0f, aniTime).setEase(LeanTweenType.easeOutSine);
		// Only this tween removes the screen; all of them share 0.5 s, so they end together.
		LeanTween.alphaCanvas(timerAlphaScaler, 0.0f, aniTime).setEase(LeanTweenType.easeOutSine).setOnComplete(RemoveSelf);
	}

	void Update(){
		if(spinnerEnabled){
			gemUpdateTimeLeft -= Time.deltaTime;
			if(gemUpdateTimeLeft <= 0.0){
				// Wraps to 0 at the end; with 4 images, the index goes 0, 1, 2, 3, 0.
				gemSpinIndex = (gemSpinIndex+1>=gemImgs.Count)?0:gemSpinIndex+1;
				gemUpdateTimeLeft = gemUpdateInterval;
			}
			// Reassigned every frame while the spinner runs.
			m_items[SPINNER_REWARD_INDEX].icon.sprite = gemImgs[gemSpinIndex];
		}
	}
	
	private void ChestReward(){
		ChestController.instance.StartChestOpen(ChestSize.iron);
	}
	
	private void RunicReward(int count){
		ResourceManager.imagePulse.ShowIndicatorSprite(BlockLevelManager.BlockDataDict[BlockIndex.Runic].Icon);
		RunicDust.Award(count, RunicDust.RunicRewardOrigins.DailyReward);
	}
	
	private void MyseryBlockReward(){
		if(gemIndexes.Count > 0){
			int randomGem = UnityEngine.Random.Range(0, gemIndexes.Count);
			BlockIndex blockIndex = gemIndexes[randomGem];
			// Stopping the spinner keeps the shown icon on the gem actually awarded.
			spinnerEnabled = false;
			gemSpinIndex = randomGem;
			m_items[SPINNER_REWARD_INDEX].icon.sprite = gemImgs[gemSpinIndex];
			// The integer Random.Range excludes its upper bound, so counts run from BLOCK_RARE_MIN
			// to BLOCK_RARE_MAX minus one.
			int blockCount = UnityEngine.Random.Range(GameBalance.gameBalance.ChestDef.silver.BLOCK_RARE_MIN, GameBalance.gameBalance.ChestDef.silver.BLOCK_RARE_MAX);
			GameData.AddBlockToInventory(blockIndex, blockCount);
			// Saved so a later SetData without the spinner shows this gem.
			GameData.lastGemReward = (int)blockIndex;
			ResourceManager.imagePulse.ShowIndicatorSprite(BlockLevelManager.BlockDataDict[blockIndex].Icon);
		}
	}
	
	private void EggBundleReward(){

		UIFestiveEggPopup.CreateFestiveEgg();
		
		
	}
}
