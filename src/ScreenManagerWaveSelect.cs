/*
 * Shows a level's 20 wave buttons and enables every wave up to the player's current progress.
 * After a short delay it flashes the button for the furthest reached wave. Pressing a button, or
 * pressing 1–5 or Return, parses the wave number from the button name and starts the bonus
 * gameplay flow. onShow reads the progress statistic and sets up the buttons; updateScreen handles
 * the flash timer and the key shortcuts.
 */
using UnityEngine;

public class ScreenManagerWaveSelect : ScreenManagerBase {
    private const int NUM_BUTTONS = 20;
    private const float FLASH_DELAY = 0.3f;
    private WaveButtonManager[] waveButtons;
    private TopBarManager topBarManager;
    private GUIEd_Object buttonProgress;
    private GUIEd_Object buttonProgressLabel;
    private GUIObject buttonProgressFade;
    /// <summary>
    /// Wave index reached, taken from the level's progress statistic. It can be fractional, so it
    /// is floored and capped at 19 when used as a button index.
    /// </summary>
    private float leveProgress;
    private float flashDelay = FLASH_DELAY;
    protected override void initialise() {
        waveButtons = new WaveButtonManager[NUM_BUTTONS];
        for (int i = 0; i < NUM_BUTTONS; i++) {
            // Buttons are found by two-digit names, Button01 to Button20.
            waveButtons[i] = new WaveButtonManager(_screen.GetGUIObject("Background/Button" + (i + 1).ToString("D2")));
        }
        topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));
        buttonProgress = _screen.GetGUIObject("Background/ButtonProgress");
        buttonProgressFade = _screen.GetGUIObject("Background/ButtonProgress/Fade")._object;
        buttonProgressLabel = _screen.GetGUIObject("Background/ButtonProgress/Label");
        base.initialise();
    }
    protected override void updateScreen() {
        // Editor-only shortcut that enables every wave when 4 and 2 are released in the same
        // frame.
        if (Application.isEditor && Input.GetKeyUp(KeyCode.Alpha4) && Input.GetKeyUp(KeyCode.Alpha2)) {
            for (int i = 0; i < NUM_BUTTONS; i++) {
                waveButtons[i].enableDisable(true);
            }
        }
        // Counts down 0.3 s after each show, then flashes once. For example, a progress of 2.5
        // flashes index 2, the Button03 button.
        if (flashDelay > 0f) {
            flashDelay -= Time.deltaTime;
            if (flashDelay <= 0f) {
                waveButtons[Mathf.Min(Mathf.FloorToInt(leveProgress), waveButtons.Length - 1)].flash();
            }
        }
        if (Input.GetKeyUp(KeyCode.Alpha1) && waveButtons[0].buttonObject.isActive) {
            OnButtonPress(waveButtons[0].buttonObject.gameObject);
        }
        if (Input.GetKeyUp(KeyCode.Alpha2) && waveButtons[1].buttonObject.isActive) {
            OnButtonPress(waveButtons[1].buttonObject.gameObject);
        }
        if (Input.GetKeyUp(KeyCode.Alpha3) && waveButtons[2].buttonObject.isActive) {
            OnButtonPress(waveButtons[2].buttonObject.gameObject);
        }
        if (Input.GetKeyUp(KeyCode.Alpha4) && waveButtons[3].buttonObject.isActive) {
            OnButtonPress(waveButtons[3].buttonObject.gameObject);
        }
        if (Input.GetKeyUp(KeyCode.Alpha5) && waveButtons[4].buttonObject.isActive) {
            OnButtonPress(waveButtons[4].buttonObject.gameObject);
        }
        // Return starts the highest wave that is currently enabled.
        if (Input.GetKeyUp(KeyCode.Return)) {
            for (int i = waveButtons.Length - 1; i >= 0; i--) {
                if (waveButtons[i].buttonObject.isActive) {
                    OnButtonPress(waveButtons[i].buttonObject.gameObject);
                    break;
                }
            }
        }
    }
    protected override void onHide() {
        // Stops the animation on the same index that the flash used.
        waveButtons[Mathf.Min(Mathf.FloorToInt(leveProgress), waveButtons.Length - 1)].stopAnimating();
    }
    private void OnRefresh() {
        onShow();
    }
    protected override void onShow() {
        topBarManager.updateCurrency();
        string levelName = Facades<GameFacade>.Instance.getCurrentLevelName();
        int levelNumber = Facades<GameFacade>.Instance.getCurrentLevelNumber();
        LevelSetting levelSetting = Facades<LevelSettingsFacade>.Instance.getLevelSettings(levelName);
        float progress = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(levelName, "progress").StatValue;
        leveProgress = Facades<LevelSettingsFacade>.Instance.getWaveByProgress(levelName, progress);
        flashDelay = FLASH_DELAY;
        buttonProgress.isActive = false;
        buttonProgress.isVisible = false;
        for (int i = 0; i < NUM_BUTTONS; i++) {
            Statistic waveStatistic = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(levelName, "wave" + (i + 1).ToString("D2"));
            WaveSettings waveSettings = levelSetting.getWaveSettings(i);
            // Button i is enabled when progress is at least i. With a progress of 2.5, indexes 0
            // to 2 (waves 1–3) are enabled.
            waveButtons[i].enableDisable(leveProgress >= i);
            if (waveButtons[i].isEnabled) {
                waveButtons[i].setIcons(waveStatistic, waveSettings, levelNumber);
            }
        }
    }
    public void OnButtonPress(Object sender) {
        int waveNumber = 1;
        // The last two characters of the name give the wave, so "Button07" becomes 7. If they are
        // not digits, TryParse sets waveNumber to 0.
        int.TryParse(sender.name.Substring(sender.name.Length - 2), out waveNumber);
        Facades<GameFacade>.Instance.setWaveNumber(waveNumber);
        Facades<GameFacade>.Instance.isLevelPreview = false;
        Facades<FlowFacade>.Instance.FollowLink("GamePlayBonus");
        if (GUISounds.Instance != null) {
            GUISounds.Instance.PlaySound("gui_start_game");
        }
    }
    public void OnBackPressed() {
        OnNavigateButtonRelease();
        Facades<FlowFacade>.Instance.FollowLink("Back");
    }
}
