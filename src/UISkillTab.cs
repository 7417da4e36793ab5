/*
 * Skill tab that tracks progress toward the next skill point. While the tab is active, Update
 * divides current picks by the next point's cost and fills a bar and percentage until the cost is
 * met; CompleteProgressBar then locks the bar at full. RefreshSkillPointArea reloads the cost, the
 * pending count, the reset-button visibility and the button alphas. It runs on Activate and on
 * each SkillPointsChanged event, which Activate subscribes and Deactivate removes. Reset spends
 * Runic through a confirmation popup and is refused while points are pending.
 */
using TMPro;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UISkillTab : UISubcanvas
{
	public GameObject ResetButtonRoot;
	public GameObject SkillPointProgPercentRoot;
	
	public CanvasGroup resetbuttonCG;
	public CanvasGroup unlockButtonCG;
	
	public Button UnlockButton;
	public Button[] TreeTabButtons;
	
	public UIBarFill SkillPointProgressBar;
	
	public UIPopColorAnimation skillPointsCountPopAni;
	public LocalizationParamsManager pendingPointsTextParam;
	
	public TextMeshProUGUI SkillPointCost;
	public TextMeshProUGUI SkillPointProgPercent;
	
	public UISkillTree[] trees;
	
	private bool useUpdate = false;
	
	/// <summary>
	/// Becomes true once picks reach picksTarget; Update stops recomputing until
	/// RefreshSkillPointArea sets it false again.
	/// </summary>
	private bool enoughPicks = false;
	private double picksTarget;
	private double shownPercent;
	
	/// <summary>
	/// Counts refused reset clicks; the fifth refused click shows a message and sets the count back
	/// to zero.
	/// </summary>
	private int resetButtonErrorCount = 0;
	
	protected override void Activate()
	{
		base.Activate();
		
        foreach(UISkillTree skillTree in trees)
        {
        	skillTree.Activate();
        }
        
        RefreshSkillPointArea();
        
        // Subscribed after the first refresh. Deactivate removes it, checking that the controller
        // instance is not null first.
        SkillController.Instance.SkillPointsChanged += RefreshSkillPointArea;
        
        useUpdate = true;
	}
	
	protected override void Deactivate()
	{
		base.Deactivate();
		
		if(SkillController.Instance != null)
		{
			SkillController.Instance.SkillPointsChanged -= RefreshSkillPointArea;
		}
		
        foreach(UISkillTree skillTree in trees)
        {
        	skillTree.Deactivate();
        }
		
		useUpdate = false;
		
    	// Destroys any open skill info popup when the tab closes.
    	UIScreenManager.Instance.DestroyScreen("UISkillInfoPopup");
	}

	private void Update()
	{
		if(useUpdate)
		{
			if(!enoughPicks)
			{
				if(GameData.currentPicks < picksTarget)
				{
					double newPercent = GameData.currentPicks / picksTarget;
					
					SkillPointProgressBar.SetBarFillPercent((float)newPercent);
					
					// Caps the shown value just below 100%. For example, 0.996 would round to 1.00
					// and show 100%, so it is held at 0.99 until picks reach the cost.
					if(newPercent > 0.99 && newPercent < 1.0)
						newPercent = 0.99;
					
					var roundedPercent = System.Math.Round(newPercent, 2);
					
					// The text is rebuilt only when the rounded value changes, at most once per
					// percent step.
					if(roundedPercent != shownPercent)
					{
						shownPercent = roundedPercent;
						
						// The {0:#0%} format multiplies by 100, so 0.42 shows as 42%.
						SkillPointProgPercent.text = string.Format("{0:#0%}", shownPercent);
					}
				}
				else
				{
					CompleteProgressBar();
				}
			}
		}
	}
	
	private void RefreshSkillPointArea()
	{
		picksTarget = SkillController.Instance.NextSkillPointCost;
		SkillPointCost.text = SkillController.Instance.NextSkillPointCostString;
		
		pendingPointsTextParam.SetParameterValue(Localizer.NUM_KEY, GameData.skillPointsPending.ToString(), true);
		
		// Picks below the cost restart Update's tracking; otherwise the bar completes at once.
		if(GameData.currentPicks < picksTarget)
		{
			enoughPicks = false;
			SkillPointProgPercentRoot.SetActive(true);
		}
		else
		{
			CompleteProgressBar();
		}

		// The reset button appears once 5 points are earned and hides below that. While visible,
		// it is dimmed to 0.5 whenever points are pending.
		if(GameData.skillPointsEarned >= 5 && !ResetButtonRoot.activeSelf)
		{
			ResetButtonRoot.SetActive(true);
		}
		else if(GameData.skillPointsEarned < 5 && ResetButtonRoot.activeSelf)
		{
			ResetButtonRoot.SetActive(false);
		}
		
		if(ResetButtonRoot.activeSelf)
		{
			resetbuttonCG.alpha = GameData.skillPointsPending > 0 ? 0.5f : 1f;
		}
		
		// Runs after the branch above, so the alpha agrees with enoughPicks either way.
		unlockButtonCG.alpha = enoughPicks ? 1.0f : 0.5f;
	}
	
	private void CompleteProgressBar()
	{
		enoughPicks = true;
		SkillPointProgPercentRoot.SetActive(false);
		SkillPointProgressBar.SetBarFillPercent(1f);
		unlockButtonCG.alpha = 1.0f;
	}
	
	public void UnlockSkillPointClick()
	{
    	// The sound and pop animation play only when the purchase succeeds.
    	if(SkillController.Instance.PurchaseSkillPoint())
    	{
    		AudioManager.Play(ResourceManager.AudioLabel.SkillPointUnlock);
    		skillPointsCountPopAni.DoAnimation();
    	}
    }
    
    public void ResetButtonClicked()
    {
    	if(GameData.skillPointsPending > 0)
    	{
    		resetButtonErrorCount++;
    		
    		AudioManager.Play(ResourceManager.AudioLabel.GenericError);
    		
    		if(resetButtonErrorCount > 4)
    		{
    			resetButtonErrorCount = 0;
    			
    			ResourceManager.PopupViewController.ShowPopup(new FlybyPopup("Woah there!", "Spend all your Skill Points first!", 2.5f));
    		}
    	}
    	else
    	{
    		UIScreenManager.Instance.Show("SpendRunicPopup");
    		
	        // The component is fetched after Show; if it is null, nothing is configured.
	        var spendPopup = UIScreenManager.Instance.GetScreenComponent<UISpendRunicPopup>();
	        if(null != spendPopup)
	        {
	            // The 80 passed here matches the 80 in the message text. On confirmation, the
	            // callback resets the points and refreshes the area directly.
	            spendPopup.SetSpendRunicPopup(
	                "Reset Skill Points?",
	                "Would you like to spend <color=#D732E3>80 Runic</color> to refund ALL of your skill points?",
	                "ResetSkillPoints",
	                "Yes",
	                "No",
	                80,
	                () => { SkillController.Instance.ResetSkillPoints(); RefreshSkillPointArea(); });            
	        }
    	}
    }
}
