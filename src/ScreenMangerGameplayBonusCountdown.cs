/// <summary>
/// Counts down each frame to the next gameplay bonus upgrade, showing hours, minutes and seconds.
/// When the time reaches zero it follows the GamePlayBonus link; the submit action instead loads
/// the current level through the building screen.
/// </summary>
public class ScreenMangerGameplayBonusCountdown : ScreenManagerBase
{
	private const string PATH_TO_TIME_TEXT = "contentPanel/codePanelBG/timePanelBG/timeLbl";
	
	private GUIEd_Object timeTextObj;
	
	private TopBarManager topBarManager;

	protected override void initialise()
	{
		timeTextObj = _screen.GetGUIObject(PATH_TO_TIME_TEXT);
		
		topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));
		
		base.initialise();
	}
	
	protected override void onShow()
	{
		topBarManager.updateCurrency();
	}
	
	protected override void updateScreen()
	{
		// Polled every frame, so the label tracks the facade's value directly.
		float secondsUntilNextUpgrade = Facades<PlayerIncentiveFacade>.Instance.getSecondsUntilNextUpgrade();
		if(secondsUntilNextUpgrade <= 0)
		{
			Facades<FlowFacade>.Instance.FollowLink("GamePlayBonus");
			return;
		}

		timeTextObj.textid = formatTime(secondsUntilNextUpgrade);
		timeTextObj.PollTextProperties();
	}
	
	private string formatTime(float totalSeconds)
	{
		if(totalSeconds <= 0)
		{
			return "00:00:00";
		}
		
		// Example: 3725.4 seconds gives 1 hour, 62 − 60 = 2 minutes and 3725 % 60 = 5 seconds,
		// shown as "01:02:05".
		int hours = (int)(totalSeconds / 3600);
		int minutes = (int)(totalSeconds / 60) - (hours * 60);
		int seconds = (int)totalSeconds % 60;
		return hours.ToString("D2")+":"+minutes.ToString("D2")+":"+seconds.ToString("D2");
	}
	
	private void OnSubmitPressed()
	{
		if(GUISounds.Instance != null)
		{
			GUISounds.Instance.PlaySound("gui_upgrade_question_window");
		}
		Facades<AudioFacade>.Instance.fadeOutMusic(0.5f, null);
		
		//Lets make sure to start the game on the right item.
		PickupManager.Instance.setItemToDefault();
		
		// The building screen is told which level to load before the link is followed, using the
		// "Level_" prefix on the current level name.
		ScreenManagerBuildingScreen.setForLevelLoad("Level_"+Facades<GameFacade>.Instance.getCurrentLevelName());
		Facades<FlowFacade>.Instance.FollowLink("BuildingScreen");
	}
}
