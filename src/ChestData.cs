/*
 * Tracks one chest slot's state and unlock countdown. StartChestTimer loads the unlock duration
 * for chestSize from game balance and subscribes OnTimerEvent to the timer. That event lowers the
 * remaining seconds by one each tick, switches Timer to Ready below 1, and raises
 * OnChestReadyEvent. OpenChest only acts when Ready: it empties the slot, starts the opening for
 * the size, and restarts the timer for free chests. OnTimerChangeEvent fires after loading, resume
 * and every tick so listeners can refresh.
 */
using System;
using UnityEngine;

[Serializable]
public class ChestData
{
	public const int SECONDS_PER_RUNIC = 720; //	12 minutes

	public const int CHEST_TIMER_EMPTY      = -2;   //  constant for conveying openned chest status
	public const int CHEST_TIMER_ACTIVE      = -1;   //  constant for conveying active chest status

	public event Action OnTimerChangeEvent = null;
	public event Action OnChestOpenEvent = null;
	public event Action<ChestData> OnChestReadyEvent = null;

	//chest info
	public bool isFreeChest;
	public bool isChestActive;

	public ChestSize chestSize;
	public int totalDurationSeconds { get; private set; }
	public int remainDurationSeconds { get; private set; }
	public ChestState chestState { get; private set; }

	public enum ChestState
	{
		Empty,  //	no free chest for this slot
		Active, //  will start clock when select button is pressed
		Timer,  //	time is countint down to chest
		Ready	//  open now
	}

	/// <summary>
	/// Maps the saved number to a state: -2 is Empty, -1 is Active, 0 is Ready, and anything else
	/// keeps counting down. For example, 300 resumes the Timer with 300 seconds left. A free chest
	/// in Empty or Active starts a fresh timer at once.
	/// </summary>
	public void InitFromSavedData( int remainDuration )
	{
		remainDurationSeconds = remainDuration;
		if ( remainDuration == CHEST_TIMER_EMPTY )
		{
			chestState = ChestState.Empty;
			if ( isFreeChest )
			{
				StartChestTimer();
			}
		}
		else if ( remainDuration == CHEST_TIMER_ACTIVE )
		{
			chestState = ChestState.Active;
			if ( isFreeChest )
			{
				StartChestTimer();
			}
		}
		else if ( remainDuration == 0 )
		{
			chestState = ChestState.Ready;
		}
		else
		{
			chestState = ChestState.Timer;
			// The timer keeps ticking from the saved remaining time; totalDurationSeconds is left
			// as it was. A chest already counting down is subscribed once only.
			TimerController.UnsubscribeToTimer( "PickaxePowerController", OnTimerEvent );
			TimerController.SubscribeToTimer( "PickaxePowerController", OnTimerEvent );
		}

		if ( null != OnTimerChangeEvent )
		{
			OnTimerChangeEvent();
		}
	}

	public string GetTimeStatusString()
	{
		if ( ChestState.Empty == chestState )
		{
			return I2.Loc.ScriptLocalization.Get( "CHEST_OPEN/CHEST_EMPTY" );
		}
		else if ( ChestState.Ready == chestState )
		{
			return I2.Loc.ScriptLocalization.Get( "CHEST_OPEN/CHEST_OPEN" );
		}
		else if ( ChestState.Active == chestState )
		{
			return I2.Loc.ScriptLocalization.Get( "CHEST_OPEN/CHEST_UNLOCK" );
		}

		return GetTimeCountdownString();
	}

	/// <summary>
	/// Places the total duration past a zero DateTime, then subtracts the elapsed time (total minus
	/// remaining), which leaves the remaining seconds. For example, total 3600 and remaining 725
	/// give elapsed 2875 and "00:12:05". If the remaining time is negative, elapsed exceeds the
	/// total and the full duration is shown.
	/// </summary>
	public string GetTimeCountdownString()
	{
		DateTime day = new DateTime();

		TimeSpan elapsed = new TimeSpan( 0, 0, ( totalDurationSeconds - remainDurationSeconds ) );
		day = day.AddSeconds( this.totalDurationSeconds );
		if ( ( elapsed.Ticks <= day.Ticks ) )
		{
			day = day.Subtract( elapsed );
		}
		return day.ToString("HH:mm:ss");
	}

	public int GetTotalUnlockDuration()
	{
		return GameBalance.gameBalance.ChestDef.ChestDropsBySize[chestSize].UNLOCK_DURATION;
	}

	public void ActivateChest()
	{
		chestState = ChestState.Active;
	}

	public void StartChestTimer()
	{
		// Runs only when the controller allows it or the chest is free, and it resets the
		// remaining time to the full duration.
		if ( ChestController.instance.CanStartChestTimer() || isFreeChest )
		{
			chestState = ChestState.Timer;
			totalDurationSeconds = GameBalance.gameBalance.ChestDef.ChestDropsBySize[chestSize].UNLOCK_DURATION;
			remainDurationSeconds = totalDurationSeconds;

			// Removed first, so a restarted timer does not tick twice.
			TimerController.UnsubscribeToTimer( "PickaxePowerController", OnTimerEvent );
			TimerController.SubscribeToTimer( "PickaxePowerController", OnTimerEvent );
		}
	}

	/// <summary>
	/// With the state set to Timer and the remaining time at 0, OnTimerEvent unsubscribes, switches
	/// to Ready and raises the ready event right away.
	/// </summary>
	public void ForceToOpen()
	{
		chestState = ChestState.Timer;
		remainDurationSeconds = 0;
		OnTimerEvent();
	}

	public void OpenChest()
	{
		if ( chestState != ChestState.Ready )
		{
			return;
		}

		OpenChestFinal();
	}

	private void OpenChestFinal()
	{
		if ( chestState != ChestData.ChestState.Ready )
		{
			return;
		}

		// A free chest opens as the free size in S1, and as the season's free-chest size
		// otherwise.
		if ( isFreeChest )
		{
			chestSize = ChestSize.free;
			if ( GameData.ACTIVE_SEASON != Season.S1 )
			{
				chestSize = ChestController.FreeChestSizeForSeason( GameData.ACTIVE_SEASON );
			}
		}

		// Emptied before the opening starts; for a free chest, StartChestTimer then moves it
		// straight back to Timer.
		chestState = ChestState.Empty;

		// start openning (dependent on chestSize)
		ChestController.instance.StartChestOpen( chestSize );

		if ( isFreeChest )
		{
			StartChestTimer();
		}

		if ( null != OnChestOpenEvent )
		{
			OnChestOpenEvent();
		}
	}

	//called after game resume
	public void UpdateTimerFromResume( int timeDiff )
	{
		// Non-positive differences are ignored. The remaining time may go negative: 100 minus 250
		// gives -150, and the next tick treats anything below 1 as finished.
		if ( timeDiff > 0 ) remainDurationSeconds -= timeDiff;

		if ( null != OnTimerChangeEvent )
		{
			OnTimerChangeEvent();
		}
	}

	#region TimerController
	private void OnTimerEvent()
	{
		if ( remainDurationSeconds < 1 )
		{
			TimerController.UnsubscribeToTimer( "PickaxePowerController", OnTimerEvent );
			// Only the Timer state becomes Ready, which is why ForceToOpen sets Timer first.
			if ( chestState == ChestState.Timer )
			{
				chestState = ChestState.Ready;
				if ( null != OnChestReadyEvent ) OnChestReadyEvent( this );   //  callback
			}
		}
		else
		{
			remainDurationSeconds--;
		}

		if ( null != OnTimerChangeEvent )
		{
			OnTimerChangeEvent();
		}
	}
	#endregion
}
