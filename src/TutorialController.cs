/*
 * A singleton MonoBehaviour that tracks first-time tutorials in GameData.tutorialsCompleted and
 * starts them in a fixed order. Each TutorialType has a completion flag, and a tutorial counts as
 * enabled until it is marked complete. CheckForIncompleteFTE starts only the earliest unfinished
 * entry of FTElist. A repeating timer set in Start calls TutorialChecks, which returns early while
 * other screens or systems are busy.
 */
using System.Collections.Generic;
using Fentetix;
using M8;
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    private static TutorialController _instance = null;
    public static TutorialController Instance { get { return _instance; } }  

    private const float TUTORIAL_CHECK_INTERVAL = 1f;

    /// <summary>
    /// The order here is the order steps are offered. CheckForIncompleteFTE and IsFTEComplete both
    /// scan it from the first entry.
    /// </summary>
    private List<TutorialType> FTElist = new List<TutorialType>
    {
        TutorialType.FTE1_swing,
        TutorialType.FTE2_buy,
        TutorialType.FTE3_skill,
        TutorialType.FTE4_chest,
        TutorialType.FTE5_ability
    };


    void Awake()
    {
        // A second instance destroys its own GameObject and leaves the first one registered.
        if (_instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    private void Start()
    {
        // Start repeating tutorial checks. Let various systems settle first.
        TimerController.AddStartTimer("TutorialChecks", 5f, TUTORIAL_CHECK_INTERVAL, true, TutorialChecks);
    }


    public static bool IsTutorialEnabled(TutorialType type)
    {
        // Flags are indexed by the enum's integer value, so the completion array must have a slot
        // for every TutorialType.
        return !GameData.tutorialsCompleted[(int)type];
    }

    public static void MarkTutorialComplete(TutorialType type)
    {
        GameData.tutorialsCompleted[(int)type] = true;
    }

    /// <summary>
    /// Starts at most one tutorial per call: the first enabled entry in list order, so later steps
    /// wait until earlier ones are marked complete.
    /// </summary>
    public void CheckForIncompleteFTE()
    {
        foreach (var ftetype in FTElist)
        {
            if (IsTutorialEnabled(ftetype))
            {
                CreateTutorial(ftetype);
                return;
            }
        }
    }

    /// <summary>
    /// True only when every step in FTElist is marked complete.
    /// </summary>
    public bool IsFTEComplete()
    {
        foreach (var ftetype in FTElist)
        {
            if (IsTutorialEnabled(ftetype))
            {
                return false;
            }
        }

        return true;
    }

    // Checks whether the game is in a state that allows tutorials
    public void TutorialChecks() {


        // Tutorials stay blocked while a pickaxe power, mob, reward screen, daily reward, egg
        // popup, non-default GUI, popup or non-root screen is active.
        if (PickaxePowerController.IsActive || MobControllerNew.IsMobActive() || UIReturnRewardScreen.RewardGUIActive || DailyRewardsGUI.DailyRewardActive 
            || UIFestiveEggPopup.EggsShown || !ResourceManager.mainGUI.isDefaultGUI() || ResourceManager.PopupViewController.PopupActive() || UIScreenManager.Instance.HasActiveNonRootScreen())
        {
            return;
        }
    }

    public void CreateTutorial(TutorialType tut)
    {
        // FTE1_swing and any type not listed here fall through without creating anything.
        switch (tut)
        {
            case TutorialType.FTE2_buy:
                FTETutorial_2.CreateTutorial(true);
                break;

            case TutorialType.FTE3_skill:
                FTETutorial_3.CreateTutorial(true);
                break;

            case TutorialType.FTE4_chest:
                FTETutorial_4.CreateTutorial(true);
                break;

            case TutorialType.FTE5_ability:
                FTETutorial_5.CreateTutorial(true);
                break;
        }
    }

    public void ShowTutorial(TutorialType tut) {
    }
}
