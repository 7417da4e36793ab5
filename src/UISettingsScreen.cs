/*
 * Settings panel whose buttons flip static GameData flags and whose highlight images and graphics
 * labels reflect those flags. Activate sets every highlight and the device-sync controls from
 * GameData. The toggle methods set a flag, play the tab click and, for some settings, apply a side
 * effect such as shadows, frame rate or listener volume. The graphics-level setters recolour their
 * labels at once, while the highlight images are set in Activate.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UISettingsScreen : UISubcanvas
{
	public Image audioHighlight;
	public Image idleProdHighlight;
	public Image abilityCooldownHighlight;
	public Image vibrateBlockBreakHighlight;
	public Image vibrateOnCreepHighlight;
	public Image batterySaverHighlight;
	public Image blockBreakHighlight;
	public Image graphicShadowHighlight;
	
	public TextMeshProUGUI lowGraphicText;
	public TextMeshProUGUI medGraphicText;
	public TextMeshProUGUI highGraphicText;
	
	public GameObject deviceSyncButton;
	public GameObject deviceSyncOnText;
	
	protected override void Activate()
	{
		base.Activate();
		
		InitHighlightStates();
		RefreshDeviceSyncState();
	}
	
	private void RefreshDeviceSyncState()
	{
		// Switches only when the objects disagree with accountSyncedFB. A synced account shows the
		// on text and hides the button, an unsynced one does the reverse, and a matching state is
		// left alone.
		if(GameData.accountSyncedFB && (deviceSyncButton.activeSelf || !deviceSyncOnText.activeSelf))
		{
			deviceSyncButton.SetActive(false);
			deviceSyncOnText.SetActive(true);
		}
		else if(!GameData.accountSyncedFB && (!deviceSyncButton.activeSelf || deviceSyncOnText.activeSelf))
		{
			deviceSyncButton.SetActive(true);
			deviceSyncOnText.SetActive(false);
		}
	}

	public void ToggleVibrate()
	{
		bool currState = GameData.vibrateEnabled;
		ToggleSettingWithClick(ref GameData.vibrateEnabled, !currState);
	}
	
	public void ToggleShadows()
	{
		bool currState = GameData.shadowsEnabled;
		// Shadows are applied to the light from the negated old value before the flag changes.
		MasterLightScript.Instance.SetShadows(!currState);
		ToggleSettingWithClick(ref GameData.shadowsEnabled, !currState);
	}
	
	public void ToggleBatterySaver()
	{
		bool currState = GameData.batterySaverEnabled;
		ToggleSettingWithClick(ref GameData.batterySaverEnabled, !currState);
		// The frame rate is recomputed after the flag changes, so it reads the new value.
		GameData.UpdateFrameRate();
	}
    
    public void ToggleAudio()
    {
        bool currState = GameData.audioEnabled;
        
        // Enabled audio is muted to 0 and disabled audio is restored to 1. The click plays after
        // the change, so it is silent when muting.
        AudioListener.volume = currState ? 0 : 1;
        
        GameData.audioEnabled = !currState;
        
        AudioManager.Play(ResourceManager.AudioLabel.TabClick);
    }
    
    public void ToggleIdleProductionNotif()
    {
        bool currState = GameData.chestNotifEnabled;
        // The permission check runs only when notifications are being turned on.
        if(!currState)
            NotificationPermCheck();
        ToggleSettingWithClick(ref GameData.chestNotifEnabled, !currState);
    }
    
    public void ToggleAbilityNotif()
    {
        bool currState = GameData.abilityNotifEnabled;
        if(!currState)
            NotificationPermCheck();
        ToggleSettingWithClick(ref GameData.abilityNotifEnabled, !currState);
    }
	
	public void DeviceSync()
	{
    	ResourceManager.PopupViewController.ShowPopup(new DeviceSyncPopup());
    	// The popup is shown before returning to the root screen.
    	UIScreenManager.Instance.BackToRoot();
    }
    
    public void ToggleCreepVibrate()
    {
        bool currState = GameData.vibrateCreepEnabled;
        ToggleSettingWithClick(ref GameData.vibrateCreepEnabled, !currState);
    }
	
    public void ToggleBreakAnimation()
    {
        // The highlight for this setting shows when the flag is true, which is when breaking is
        // disabled.
        bool currState = GameData.isBlockBreakDisabled;
        ToggleSettingWithClick(ref GameData.isBlockBreakDisabled, !currState);
    }
	
	public void SetGraphicsLow()
	{
		// Levels 0, 1 and 2 match the low, medium and high labels checked in SetGraphicHighlight.
		GameData.SetGFXQualityLevel(0);
		SetGraphicHighlight();
		AudioManager.Play(ResourceManager.AudioLabel.TabClick);
	}
	
	public void SetGraphicsMed()
	{
		GameData.SetGFXQualityLevel(1);
		SetGraphicHighlight();
		AudioManager.Play(ResourceManager.AudioLabel.TabClick);
	}
	
	public void SetGraphicsHigh()
	{
		GameData.SetGFXQualityLevel(2);
		SetGraphicHighlight();
		AudioManager.Play(ResourceManager.AudioLabel.TabClick);
	}
	
	public void AmpCodesAction()
	{
        AudioManager.Play(ResourceManager.AudioLabel.TabClick);

        // In portrait, the Main screen is shown before the redeem popup.
        if (!GUIextensions.IsLandscape)
		    UIScreenManager.Instance.Show("Main");
		
		UIScreenManager.Instance.Show("RedeemCodePopup");
	}
	
	/// <summary>
	/// The ref parameter lets one helper write any of the static GameData bool fields and play the
	/// click.
	/// </summary>
	private void ToggleSettingWithClick(ref bool setting, bool newValue)
	{
		setting = newValue;
		AudioManager.Play(ResourceManager.AudioLabel.TabClick);
	}
	
	private void InitHighlightStates()
	{
        audioHighlight.gameObject.SetActive(GameData.audioEnabled);
		idleProdHighlight.gameObject.SetActive(GameData.chestNotifEnabled);
		abilityCooldownHighlight.gameObject.SetActive(GameData.abilityNotifEnabled);
		vibrateBlockBreakHighlight.gameObject.SetActive(GameData.vibrateEnabled);
		vibrateOnCreepHighlight.gameObject.SetActive(GameData.vibrateCreepEnabled);
		graphicShadowHighlight.gameObject.SetActive(GameData.shadowsEnabled);
		batterySaverHighlight.gameObject.SetActive(GameData.batterySaverEnabled);
        blockBreakHighlight.gameObject.SetActive(GameData.isBlockBreakDisabled);
		SetGraphicHighlight();
	}
	
	private void SetGraphicHighlight()
	{
		// The current level's label turns yellow and the others white; a level outside 0 to 2
		// leaves all three white.
		lowGraphicText.color = GameData.gfxQualitySetting == 0 ? Color.yellow : Color.white;
		medGraphicText.color = GameData.gfxQualitySetting == 1 ? Color.yellow : Color.white;
		highGraphicText.color = GameData.gfxQualitySetting == 2 ? Color.yellow : Color.white;
	}
	
	private void NotificationPermCheck()
	{
		// On iPhone, before permission has been requested, a NotifPermPopup is shown; every other
		// case calls EnablePushPerm directly.
		if(!GameData.pushNotifPermRequested && Application.platform == RuntimePlatform.IPhonePlayer)
        {
			ResourceManager.PopupViewController.ShowPopup(new NotifPermPopup());
		}
		else
		{
			PluginController.EnablePushPerm();
		}
	}
}
