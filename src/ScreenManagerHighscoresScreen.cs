/*
 * Shows statistics one page at a time, where page 0 is a general tab and every later page is one
 * level. onShow works out the page count from the level settings and feature flags, and then calls
 * refreshScreen. refreshScreen redraws the pips, the page counter, the level name, the image and
 * the localised stat list for the current index. The left and right handlers move the index with
 * wrap-around and redraw the page. Each frame, the scroll bar position is passed to the stat area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Description:
/// Class implementing the highscores screen.
/// Shows the player highscores acquired in the different levels.
/// </summary>
public class ScreenManagerHighscoresScreen : ScreenManagerBase 
{
	private TopBarManager topBarManager;
    private PagePipManager pagePipManager;
    private GUIEd_Object levelImage;
    private GUIEd_Object levelNameText;
    private GUIEd_Object pageCountLabelText;
    private GUIEd_Object highScoresButtonLabel;
    private StatisticScrollArea statArea;
    private ScrollBar scrollBar;

    /// <summary>
    /// Number of selectable levels.
    /// </summary>
    private int numLevels;
    /// <summary>
    /// Index of selected item / level index shown.
    /// </summary>
    private int index;

    /// <summary>
    /// Indexed with the page index in refreshScreen, so entry 0 is the image for the general tab
    /// and entry n goes with level n.
    /// </summary>
    private static string[] LEVEL_IMAGE_RESOURCE_LOCATIONS = new string[]
    {
		"statsImages/stats_General",
		"statsImages/stats_CityStreets",
		"statsImages/stats_ShoppingMall",
		"statsImages/stats_SpacePort",
		"statsImages/stats_ScrapYard",
		"statsImages/stats_Stadium",
        "statsImages/stats_Sewers",
        "statsImages/stats_PowerStation",
    };

	protected override void initialise() 
	{
		base.initialise();
        topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));
        pagePipManager = new PagePipManager(_screen.GetGUIObject("paginationBG"));
		pageCountLabelText = _screen.GetGUIObject("paginationBG/pageLbl");
        levelNameText = _screen.GetGUIObject("statsPanel/levelNamePanel/LevelName");
        levelImage = _screen.GetGUIObject("statsPanel/levelImage");
        statArea = new StatisticScrollArea(_screen.GetGUIObject("statsPanel/statArea"));
        scrollBar = new ScrollBar(_screen.GetGUIObject("statsPanel/scrollButton"), _screen.GetGUIObject("statsPanel/scrollBarBg"));
        highScoresButtonLabel = _screen.GetGUIObject("HiScoresButton/Label");
	}

    /// <summary>
    /// Updates the screen when it is show.
    /// </summary>
	protected override void onShow() 
	{
        topBarManager.updateCurrency();
        topBarManager.titleText = Facades<LocalisationFacade>.Instance.GetString("MyAccount/MyAccount");

        // The page count is the number of levels plus one for the general tab. It drops by 3 when
        // both the second-season and sports-pack levels are off, and by 2 when only the second
        // season is off. For example, 7 levels gives 8 pages, or 5 pages with both off.
        numLevels = Facades<LevelSettingsFacade>.Instance.numLevels + 1; // adding the general tab
        if(!GameFacade.DO_ENABLE_SEASON_TWO_LEVELS && !GameFacade.DO_ENABLE_SPORTS_PACK_LEVEL) numLevels-=3;
        else if(!GameFacade.DO_ENABLE_SEASON_TWO_LEVELS) numLevels-=2;

		// index is not reset here, so the screen reopens on the last page viewed.
		refreshScreen();

        highScoresButtonLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Statistics/title");
        highScoresButtonLabel.PollTextProperties();
	}

    /// <summary>
    /// Updates the screen when it is hidden.
    /// </summary>
    protected override void onHide()
    {
        // The level image is switched to the shared black texture before the base hide logic runs;
        // refreshScreen loads the right image again on the next show.
        ScreenManagerBase.changeGUIObjectTexture(levelImage, BLACK_TEXTURE_RESOURCES_LOCATION);

        base.onHide();
    }

    protected override void updateScreen()
    {
        // Each frame, the value returned by the scroll bar's update is passed to the stat area's
        // update.
        float scrollValue = scrollBar.update();
        statArea.update(scrollValue);
    }

    /// <summary>
    /// Refresh the highscore values shown on the screen.
    /// </summary>
    private void refreshScreen()
    {
        pagePipManager.setNumPages(numLevels);
        pagePipManager.setCurrentIndex(index);
        // The counter is shown 1-based: index 2 of 8 pages reads [3/8].
        pageCountLabelText.textid = string.Format("[{0}/{1}]", (index+1), numLevels);
        pageCountLabelText.PollTextProperties();

        List<Statistic> statistics;
        // Page 0 reads statistics tagged Global. Any other page reads statistics tagged with that
        // level's name, and the same name builds the localisation key Level/<name>.
        if (index != 0)
        {
            string levelName = Facades<LevelSettingsFacade>.Instance.getLevelName(index);

            levelNameText.textid = Facades<LocalisationFacade>.Instance.GetString(string.Format("Level/{0}", levelName));
            levelNameText.PollTextProperties();
            statistics = Facades<StatisticsFacade>.Instance.getStatisticsWithTag(levelName);
        }
        else
        {
            levelNameText.textid = Facades<LocalisationFacade>.Instance.GetString("Level/General");
            levelNameText.PollTextProperties();
            statistics = Facades<StatisticsFacade>.Instance.getStatisticsWithTag("Global");
        }

        // The loop runs backwards so that RemoveAt does not shift entries still to be visited.
        // Statistics tagged SeasonTwo are dropped while that content is disabled.
        for (int i = statistics.Count - 1; i >= 0; i--)
        {
            if (!GameFacade.DO_ENABLE_SEASON_TWO_LEVELS && statistics[i].tags.Contains("SeasonTwo"))
            {
                statistics.RemoveAt(i);
            }
        }

        changeGUIObjectTexture(levelImage, LEVEL_IMAGE_RESOURCE_LOCATIONS[index]);

        List<string> stats = new List<string>();
        List<string> values = new List<string>();
        string statString = string.Empty;
        string stringValue = string.Empty;
        bool doFormatTime = false;

        for (int i = 0; i < statistics.Count; i++ )
        {
            // Any statistic whose name contains "time", in any letter case, is shown as
            // hours:minutes:seconds instead of its raw value.
            doFormatTime = statistics[i].name.ToLower().Contains("time");

            statString = Facades<LocalisationFacade>.Instance.GetStringOrEmpty(string.Format("Statistics/{0}", statistics[i].name));
            stringValue = doFormatTime ? formatTime(statistics[i].StatValue) : statistics[i].StatValue.ToString();

            // Statistics with no localised label under Statistics/<name> are left out, so the two
            // lists stay paired entry by entry.
            if (!string.IsNullOrEmpty(statString) && !string.IsNullOrEmpty(stringValue))
            {
                stats.Add(statString);
                values.Add(stringValue);
            }   
        }
        statArea.setStatBars(stats, values, 2.0f);
    }

    public void OnLeftPressed() 
    {
        // Navigation wraps both ways: with 5 pages, left from 0 goes to 4, and right from 4 goes
        // back to 0.
        index = index == 0 ? numLevels - 1 : index - 1;
		refreshScreen();
    }

    public void OnRightPressed() 
    {
        index = (index + 1) % numLevels;
		refreshScreen();		
    }

    public void OnBackPressed() 
    {
        OnNavigateButtonRelease();
        Facades<FlowFacade>.Instance.FollowLink("Back");
    }

    public void OnAchievementsPressed()
    {
        OnNavigateButtonRelease();
        Facades<FlowFacade>.Instance.FollowLink("AchievementsScreen");
    }

    public void OnOptionsPressed()
    {
        OnNavigateButtonRelease();
        Facades<FlowFacade>.Instance.FollowLink("OptionsScreen");
    }

    /// <summary>
    /// Format string to show that time has passed.
    /// </summary>
    /// <param name="totalSeconds">The number of seconds which have past.</param>
    /// <returns>String with the format corresponding to the number of seconds.</returns>
    private string formatTime(float totalSeconds)
    {
        // Zero and negative totals both give all zeros.
        if (totalSeconds <= 0.0f)
            return "00:00:00";

        // Example: 3725.4 seconds gives 1 hour, floor(62.09) - 60 = 2 minutes and 3725 % 60 = 5
        // seconds, printed as 01:02:05. D2 pads to two digits but does not cap hours above 99.
        int hoursPart = Mathf.FloorToInt(totalSeconds / 3600.0f);
        int minutesPart = Mathf.FloorToInt(totalSeconds / 60.0f) - hoursPart * 60;
        int secondsPart = (int)totalSeconds % 60;

        return string.Format("{0}:{1}:{2}", hoursPart.ToString("D2"), minutesPart.ToString("D2"), secondsPart.ToString("D2"));
    }
}
