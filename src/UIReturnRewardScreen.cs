/*
 * Shows a reward for time spent away. CreateReward asks the current biome for background blocks
 * over the idle seconds and, when any come back, queues this screen as a modal. Once shown,
 * SetReward recomputes the blocks and picks, may wait up to 4 seconds on a cloud load, then builds
 * pooled item rows and runs a two-part intro animation. Closing tweens the item icons into the
 * inventory pop canvas, and two seconds later Cleanup grants the picks and blocks once and removes
 * the screen. Static fields carry the idle seconds, the biome and RewardGUIActive from the static
 * entry points to the instance.
 */
using TMPro;
using M8;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class UIReturnRewardScreen : UIScreenManager.UIScreen
{
	private static int IdleSeconds;
	private static Biomes IdleRewardBiome;
	
	/// <summary>
	/// Holds the block result from CreateReward's request; the instance requests its own blocks
	/// again in SetReward.
	/// </summary>
	private static Dictionary<BlockIndex, int> s_blockDict = new Dictionary<BlockIndex, int>();
	
	/// <summary>
	/// 4 divided by 0.1 gives 40 polls of PFLoadSkipped in SpinDelayForCloudLoading.
	/// </summary>
	private const float syncSpinDelay = 4f;
	private const float syncSpinIter = 0.1f;

	private double rewardPicks;
	private Biomes rewardBiome;
	private Dictionary<BlockIndex, int> rewardBlocks;
	
	/// <summary>
	/// Set by Cleanup; a block result or cloud wait that finishes afterwards then skips setup and
	/// the intro.
	/// </summary>
	private bool cleanupFlag;
	/// <summary>
	/// Stays false until the intro's last item delay has passed and turns false again when closing
	/// starts, so OnCloseClick acts once.
	/// </summary>
	private bool clickable;
	
	private bool skipBlockDraws;
	/// <summary>
	/// Guards EarnRewards so picks and blocks are granted once per instance.
	/// </summary>
	private bool rewardRedeemed;
	
	public static bool RewardGUIActive { get; private set; }

	private string[] blockCountStrs;
	private string[] blockLabels;
	private Sprite[] blockImgs;
	
	public GameObject rewardItemTemplate;
	public CanvasGroup fadeAlphaGroup;
	public CanvasGroup biomeIdleTextCG;
	public CanvasGroup pickGainTextCG;
	
	public Image backgroundImage;
	public Image bannerImage;

	public UIGridLayout gridLayout;

	public TextMeshProUGUI pickGainText;
	public Localize whileAwayText;
	public LocalizationParamsManager whileAwayTextParam;

	private List<UIReturnRewardItem> m_items = new List<UIReturnRewardItem>();
	
	private const string locBiomeParam = "BIOME";
	
	public static void CreateReward(int seconds, Biomes idleRewardBiome)
	{
		// Calls made while a reward is active are ignored. The flag becomes true only in
		// ContinueReward, after a non-empty result.
		if (!RewardGUIActive)
		{
			IdleSeconds = seconds;
			IdleRewardBiome = idleRewardBiome;


			BiomeController.CurrentBiome.BackgroundBlocks(seconds, ContinueReward);
		}
	}
	
	private static void ContinueReward(Dictionary<BlockIndex, int> blockDict)
	{
		s_blockDict = blockDict;
		if(s_blockDict != null)
		{
			// A null or empty block result shows nothing and leaves RewardGUIActive false.
			if(s_blockDict.Count <= 0)
				return;
			
			RewardGUIActive = true;
			// SetReturnRewardsForPopup is handed to the queue entry; it passes the stored static
			// seconds and biome to the active screen instance.
			UIScreenManager.Instance.QueueModal(new UIPopupQueueData("UIReturnRewardScreen", SetReturnRewardsForPopup));
		}
	}
	
	private static void SetReturnRewardsForPopup()
	{
		UIReturnRewardScreen uiReturnRewardScreen = UIScreenManager.Instance.GetActiveScreenComponent<UIReturnRewardScreen>();
		uiReturnRewardScreen.SetReward(IdleSeconds, IdleRewardBiome);
	}

	void Start()
	{
		// Registers the template in the ReturnRewards pool that PopupSetup spawns from.
		PoolController.CreatePool("ReturnRewards").AddType(rewardItemTemplate.transform, 8, 8);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Clears the flag even when the screen is destroyed without Cleanup, so a later
		// CreateReward is accepted.
		RewardGUIActive = false;
	}
	
	private void SetReward(int seconds, Biomes idleRewardBiome)
	{
		rewardBiome = idleRewardBiome;
		// For example, 1800 seconds at a picksPS of 2 gives 3600 picks.
		rewardPicks = seconds * GameData.picksPS;
		
		BiomeController.CurrentBiome.BackgroundBlocks(seconds, BlockCalcResponse);
	}

	private void BlockCalcResponse(Dictionary<BlockIndex, int> blockDict)
	{
		rewardBlocks = blockDict;
		
		// When the account is synced and the cloud load has not been skipped, showing waits for
		// PFLoadSkipped to turn true, for at most syncSpinDelay.
		if(GameData.accountSyncedFB && !PFCloudSave.PFLoadSkipped)
		{
			StartCoroutine(SpinDelayForCloudLoading());
		}
		else
		{
			CompleteSetupAndShow();
		}
	}
	
	private IEnumerator SpinDelayForCloudLoading()
	{
		// RoundToInt(4 / 0.1) gives 40 waits of 0.1 seconds, about 4 seconds. The early exit and
		// the timeout each call CompleteSetupAndShow once.
		int maxSyncRecycles = Mathf.RoundToInt(syncSpinDelay / syncSpinIter);
		
		WaitForSeconds delay = new WaitForSeconds(syncSpinIter);
		
		int iter = 0;
		while(iter < maxSyncRecycles)
		{
			if(PFCloudSave.PFLoadSkipped)
			{
				CompleteSetupAndShow();
				yield break;
			}
			
			yield return delay;
			
			iter++;
		}
		
		CompleteSetupAndShow();
	}
	
	private void CompleteSetupAndShow()
	{
		if(!cleanupFlag)
		{
			PopupSetup();
			mainGUI.ToggleGUIState(mainGUI.GUIState.IdleReward, true);
			
			AnimateInPartOne();
		}
	}

	public static void ForceClose()
	{
		// With no active instance, only the static flag is reset, so a later CreateReward is
		// accepted.
		UIReturnRewardScreen uiReturnRewardScreen = UIScreenManager.Instance.GetActiveScreenComponent<UIReturnRewardScreen>();
		
		if (uiReturnRewardScreen != null)
		{
			uiReturnRewardScreen.Cleanup();
		}
		else
		{
			RewardGUIActive = false;
		}
	}

	public static bool EnoughSecondsToShow(int seconds)
	{
		// 900 seconds is 15 minutes.
		return seconds >= 900;
	}
			
	public void OnCloseClick()
	{
		if(clickable)
		{
			clickable = false;
			
			CloseRewardGUIAni();
		}
	}

	private void PopupSetup()
	{
		// A null result from BlockCalcResponse is replaced by an empty dictionary, which then
		// counts as zero blocks below.
		if(rewardBlocks == null)
		{
			rewardBlocks = new Dictionary<BlockIndex, int>();
		}
		
		if(null != whileAwayTextParam)
		{
			whileAwayTextParam.SetParameterValue(locBiomeParam, Localizer.GetLocalString(rewardBiome), true);
		}
		
		if(null != pickGainText)
		{
			// The {0:n0} format adds group separators and rounds away decimals; in an en-US
			// culture, 12345.6 becomes "+12,346 picks".
			pickGainText.text = "+" + string.Format("{0:n0}", rewardPicks) + " picks";
		}
		
		if(rewardBlocks == null)
		{
			skipBlockDraws = true;
			return;
		}
		
		int totalBlocks = rewardBlocks.Count;
		// With no blocks and a text to update, the message switches to a picks-only term and no
		// items are created.
		if(totalBlocks < 1 && null != whileAwayText)
		{
			whileAwayText.SetTerm("UI_POPUP/HOPPER_AWAY_PICKS_INFO");
			skipBlockDraws = true;
			return;
		}
		
		blockImgs = new Sprite[totalBlocks];
		blockCountStrs = new string[totalBlocks];
		blockLabels = new string[totalBlocks];
		
		int longestCount = 0;
		string longestLabel = string.Empty;
		
		int iter = 0;
		foreach(BlockIndex index in rewardBlocks.Keys)
		{
			blockImgs[iter] = BlockLevelManager.BlockDataDict[index].Icon;
			blockCountStrs[iter] = string.Format("{0:n0}", rewardBlocks[index]);
			blockLabels[iter] = Localizer.GetLocalString(index);
			
			if(blockCountStrs[iter].Length > longestCount)
			{
				longestCount = blockCountStrs[iter].Length;
			}
			
			if(blockLabels[iter].Length > longestLabel.Length)
			{
				longestLabel = blockLabels[iter];
			}
			
			iter++;
		}
		
		// Resets the list that the intro and closing animations iterate.
		if(m_items != null)
			m_items.Clear();
		
		//Create all the rewards
		if(null != rewardItemTemplate)
		{
			foreach(KeyValuePair<BlockIndex, int> kvp in rewardBlocks)
			{
				// Each entry spawns from the pool parented to the grid; its count uses plain
				// ToString, unlike the grouped strings built above.
				var rewardItemTransform = PoolController.Spawn("ReturnRewards", rewardItemTemplate.name, rewardItemTemplate.name, gridLayout.transform);
				
				if(null != rewardItemTransform)
				{
					//Setup the layout
					if(null != gridLayout)
					{
						gridLayout.AddObject(rewardItemTransform);
					}
					
					UIReturnRewardItem item = rewardItemTransform.GetComponent<UIReturnRewardItem>();
					if(null != item && BlockLevelManager.BlockDataDict.ContainsKey(kvp.Key))
					{
						item.blockImage.sprite = BlockLevelManager.BlockDataDict[kvp.Key].Icon;
						item.countText.text = kvp.Value.ToString();
						item.blockText.text = Localizer.GetLocalString(kvp.Key);
					}
					
					m_items.Add(item);
				}
			}
		}
		
		//Make sure rewards are properly balanced over rows
		if(null != gridLayout)
		{
			// Runs after all items are added so that rows are balanced over the full set.
			gridLayout.BalanceRows();
		}
	}

	private void AnimateInPartOne()
	{
		AudioManager.Play(ResourceManager.AudioLabel.GUISlam, 0.25f);
		
		// The background and texts start transparent and fadeAlphaGroup starts opaque, so every
		// fade starts from a known state.
		SetColorAlphaZero(backgroundImage);
		biomeIdleTextCG.alpha = 0f;
		pickGainTextCG.alpha = 0f;
		
		fadeAlphaGroup.alpha = 1f;
		
		LeanTween.alpha(backgroundImage.rectTransform, 0.8f, 1.0f).setEase(LeanTweenType.easeOutSine);
		
		bannerImage.rectTransform.localScale = Vector3.one * 2.0f;
		// The banner scales from double size down to normal with a one-second bounce.
		LeanTween.scale(bannerImage.rectTransform, Vector3.one, 1.0f).setEase(LeanTweenType.easeOutBounce);
		
		// Part two starts at 0.8 seconds, while the one-second background and banner tweens are
		// still finishing.
		Invoke("AnimateInPartTwo", 0.8f);
	}

	private void AnimateInPartTwo()
	{
		LeanTween.alphaCanvas(pickGainTextCG, 1f, 1.0f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alphaCanvas(biomeIdleTextCG, 1f, 1.0f).setEase(LeanTweenType.easeOutSine);
		
		float timePerItem = 0.08f;
		if(!skipBlockDraws)
		{
			float startingRot = 30f;
			for(int i = 0; i < m_items.Count; i++)
			{
				// Staggers items 0.08 seconds apart, so the fifth item (i = 4) starts at 0.32
				// seconds. Each item swings from 30 degrees to 0 while its alpha group fades in.
				var delay = i * timePerItem;
				
				var localRot = m_items[i].transform.localEulerAngles;
				localRot.z = startingRot;
				m_items[i].transform.localEulerAngles = localRot;
				
				LeanTween.rotateLocal(m_items[i].gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeOutSine).setDelay(delay);
				LeanTween.alphaCanvas(m_items[i].alphaGroup, 1f, 0.5f).setEase(LeanTweenType.easeOutSine).setDelay(delay);
			}
		}
		
		// Clicks are enabled after the last item's start delay rather than its end. With 5 items
		// that is 0.4 seconds, while the last 0.5-second tween is still running; with no items the
		// delay is zero.
		Invoke("MakeClickable", m_items.Count * timePerItem);
	}

	private void MakeClickable()
	{
		clickable = true;
	}
	
	private void CloseRewardGUIAni()
	{
		LeanTween.alpha(backgroundImage.rectTransform, 0f, 1.0f).setEase(LeanTweenType.easeOutCubic);
		LeanTween.alphaCanvas(fadeAlphaGroup, 0f, 0.5f);
		
		if(!skipBlockDraws)
		{
			for(int i = 0; i < m_items.Count; i++)
			{
				// The icon's world position and size form the start rect for its tween into the
				// inventory pop canvas.
				var imageSize = m_items[i].blockImage.rectTransform.sizeDelta;
				var pos = m_items[i].transform.position;
				var rect = new Rect(pos.x, pos.y, imageSize.x, imageSize.y);
				
				
				ResourceManager.inventoryPop.TweenIntoPopCanvas(m_items[i].blockImage.sprite, 
					rect, 
					0.8f, 
					0f, 
					LeanTweenType.easeInSine,
					true,
					0);
			}
	
			// Marks the icons as already sent to the pop canvas.
			skipBlockDraws = true;
		}


		// Released when closing starts. Cleanup releases it again, which also covers ForceClose,
		// since that path skips this method.
		UIScreenManager.Instance.UnregisterClickBlockSource("ReturnReward");
			
		// Rewards are granted by Cleanup two seconds later, after the one-second background fade.
		Invoke("Cleanup", 2f);
	}

	private void DelayedEarn()
	{
		EarnRewards();
	}

	private void EarnRewards()
	{
		if(!rewardRedeemed)
		{
			rewardRedeemed = true;
			
			GameData.EarnPicks(rewardPicks);
			// Zeroed, like the blocks cleared below, so the instance holds nothing more to grant.
			rewardPicks = 0d;
			
			if(rewardBlocks != null)
			{
				foreach(BlockIndex bi in rewardBlocks.Keys)
				{
					GameData.AddBlockToInventory(bi, rewardBlocks[bi], false);
				}
				
				rewardBlocks.Clear();
			}
		}
	}
	
	private void Cleanup()
	{
		// Set first so that any pending setup callback skips showing this screen.
		cleanupFlag = true;
		
		// Grants on every cleanup path, ForceClose included, so a forced close still awards the
		// rewards.
		EarnRewards();

		UIScreenManager.Instance.UnregisterClickBlockSource("ReturnReward");
		
		RewardGUIActive = false;
		
		RemoveSelf();
	}
	
	private void SetColorAlphaZero(Graphic g)
	{
		Color tColor = g.color;
		tColor.a = 0f;
		g.color = tColor;
	}
}
