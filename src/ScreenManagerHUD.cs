using UnityEngine;

/// <summary>
/// The in-game HUD. It shows the wave-failed message when the player dies; a new showing starts
/// without it.
/// </summary>
public class ScreenManagerHUD : ScreenManagerBase
{
    private static ScreenManagerHUD _instance;

    private GUIEd_Object waveFailedLabel;

    public static ScreenManagerHUD Instance
    {
        get { return _instance; }
    }

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    protected override void initialise()
    {
        waveFailedLabel = _screen.GetGUIObject("waveFailedLbl");
        base.initialise();
    }

    protected override void onShow()
    {
        waveFailedLabel.isActive = false;
    }

    public void waveFailed()
    {
        if (waveFailedLabel == null)
            return;

        waveFailedLabel.textid = Facades<LocalisationFacade>.Instance.GetString("HUD/WaveFailed");
        waveFailedLabel.PollTextProperties();
        waveFailedLabel.isActive = true;
    }
}
