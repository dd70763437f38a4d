/// <summary>
/// A wave button of the wave select screen. A locked wave's button is hidden. An open one shows the
/// wave's number and enemy count, the level's wave icon, a tick once the wave's statistic has a
/// value, and a highlight while it flashes.
/// </summary>
public class WaveButtonManager
{
    private const string WAVE_ICON_RESOURCE_LOCATION = "waveIcons/waveIcon_L{0:D2}";
    private const string COMPLETE_ICON_RESOURCE_LOCATION = "waveIcons/waveComplete";
    private const string HIGHLIGHT_RESOURCE_LOCATION = "waveIcons/waveHighlight";

    public GUIEd_Object buttonObject;

    private GUIEd_Object numberLabel;
    private GUIEd_Object enemiesLabel;
    private GUIEd_Object icon;
    private GUIEd_Object completeIcon;
    private GUIEd_Object highlight;
    private bool _isEnabled;

    public WaveButtonManager(GUIEd_Object button)
    {
        buttonObject = button;
        numberLabel = button.GetGUIObject("Label");
        enemiesLabel = button.GetGUIObject("enemiesLbl");
        icon = button.GetGUIObject("Icon");
        completeIcon = button.GetGUIObject("Complete");
        highlight = button.GetGUIObject("Highlight");
    }

    public bool isEnabled
    {
        get { return _isEnabled; }
    }

    public void enableDisable(bool enable)
    {
        _isEnabled = enable;
        buttonObject.isActive = enable;
    }

    public void setIcons(Statistic waveStatistic, WaveSettings waveSettings, int levelNumber)
    {
        if (waveSettings != null)
        {
            numberLabel.textid = waveSettings.waveNumber.ToString();
            numberLabel.PollTextProperties();
            enemiesLabel.textid = "x" + waveSettings.numEnemies;
            enemiesLabel.PollTextProperties();
        }

        ScreenManagerBase.changeGUIObjectTexture(icon, string.Format(WAVE_ICON_RESOURCE_LOCATION, levelNumber));

        bool isComplete = waveStatistic != null && waveStatistic.StatValue > 0f;
        completeIcon.isActive = isComplete;
        if (isComplete)
            ScreenManagerBase.changeGUIObjectTexture(completeIcon, COMPLETE_ICON_RESOURCE_LOCATION);
    }

    /// <summary>
    /// Draws the eye to this button until stopAnimating.
    /// </summary>
    public void flash()
    {
        ScreenManagerBase.changeGUIObjectTexture(highlight, HIGHLIGHT_RESOURCE_LOCATION);
        highlight.isActive = true;
    }

    public void stopAnimating()
    {
        highlight.isActive = false;
    }
}
