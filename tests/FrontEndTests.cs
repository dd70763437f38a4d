/*
 * Drives the front-end screens through TestGame commands: each test restarts the game, seeds
 * player statistics, clicks buttons or sends screen messages, advances frames, and asserts on the
 * shown text and textures, the flow location and the loaded level. Private game state with no
 * public member, such as the chosen wave, is read by reflection. GameFacade build flags switched
 * during a test are set back in finally blocks so later tests see the defaults.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

public class FrontEndTests
{
    static Statistic Stat(string tag, string name) { return Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(tag, name); }

    /// <summary>
    /// GetField gives null if the private _waveNumber field is renamed, and GetValue then throws
    /// instead of returning a wave.
    /// </summary>
    static int WaveNumber() { return (int)typeof(GameFacade).GetField("_waveNumber", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Facades<GameFacade>.Instance); }

    /// <summary>
    /// Waits 16 frames before the click because the intro menu ignores button clicks made too soon
    /// after it opens, then one frame for the new screen.
    /// </summary>
    static void Open(string button) { Start(); Frames(16); Run("click IntroMenu/" + button); Frames(1); }

    [Fact]
    public void HighscoresPageThroughGeneralAndLevelStatistics()
    {
        // Console output is captured so the flow's "has no link" messages can be checked.
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Start();
        // Stats are seeded before the screen opens; 3725.5 seconds of play time shows as 01:02:05
        // (3600 + 120 + 5, the half second dropped).
        Stat("Global", "shotsFired").modifyStat(12);
        Stat("Global", "totalPlayTime").modifyStat(3725.5f);
        Stat("CityStreets", "bestWave").modifyStat(4);
        Frames(16);
        Run("click IntroMenu/MyAccountButton");
        Frames(1);
        Assert.True(Shows("[1/3]") && Shows("General") && ShowsTexture("stats_General"));
        Assert.True(Shows("12") && Shows("01:02:05") && Shows("Bosses defeated"));
        // Left from page 1 wraps round to page 3; two Rights then go 3 to 1 to 2.
        Run("click HighscoresScreen/LeftButton");
        Frames(1);
        Assert.True(Shows("[3/3]") && Shows("Shopping Mall") && ShowsTexture("stats_ShoppingMall"));
        Run("click HighscoresScreen/RightButton");
        Run("click HighscoresScreen/RightButton");
        Frames(1);
        Assert.True(Shows("[2/3]") && Shows("City Streets") && Shows("Best wave") && Shows("4"));

        // Neither link exists from this screen, so the flow only logs it and the location stays
        // HighscoresScreen.
        Run("send HighscoresScreen OnAchievementsPressed");
        Run("send HighscoresScreen OnOptionsPressed");
        Assert.Contains("has no link 'AchievementsScreen'", log.ToString());
        Assert.Contains("has no link 'OptionsScreen'", log.ToString());
        Assert.Equal("HighscoresScreen", Location);
        Run("click HighscoresScreen/BackButton");
        Assert.Equal("IntroMenu", Location);
        try
        {
            // With season two levels off only the general page is left, [1/1], and it no longer
            // lists Bosses defeated.
            GameFacade.DO_ENABLE_SEASON_TWO_LEVELS = false;
            Open("MyAccountButton");
            Assert.True(Shows("[1/1]") && Shows("Shots fired"));
            Assert.False(Shows("Bosses defeated"));
        }
        finally { GameFacade.DO_ENABLE_SEASON_TWO_LEVELS = true; }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WaveSelectOpensWavesByProgressAndStartsThemByButtonAndKey()
    {
        Start();
        // With progress 15 and wave01 done the grid is expected to show 4 and x7 but not 5 or x8.
        Stat("CityStreets", "progress").modifyStat(15);
        Stat("CityStreets", "wave01").modifyStat(1);
        Frames(16);
        Run("click IntroMenu/PlayButton");
        Frames(10);
        Assert.True(Shows("4") && Shows("x7") && ShowsTexture("waveIcon_L01"));
        Assert.True(ShowsTexture("waveComplete") && ShowsTexture("waveHighlight"));
        Assert.False(Shows("5") || Shows("x8"));

        // Button03 starts wave 3 as a real run, not a level preview, and moves on to the bonus
        // countdown.
        Run("click WaveSelect/Background/Button03");
        Assert.Equal("GameplayBonusCountdown", Location);
        Assert.Equal(3, WaveNumber());
        Assert.False(Facades<GameFacade>.Instance.isLevelPreview);
        Facades<FlowFacade>.Instance.FollowLink("Back");
        // Each "Back" returns to WaveSelect; digit keys start the matching wave, Alpha5 starts
        // nothing, and Return here starts wave 4.
        Run("press Alpha2");
        Assert.Equal(2, WaveNumber());
        Facades<FlowFacade>.Instance.FollowLink("Back");
        Run("press Alpha5");
        Assert.Equal("WaveSelect", Location);
        Run("press Return");
        Assert.Equal(4, WaveNumber());
        Facades<FlowFacade>.Instance.FollowLink("Back");
        Run("click WaveSelect/BackButton");
        Assert.Equal("IntroMenu", Location);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BonusCountdownShowsTheTimeLeftAndSubmitLoadsTheLevel()
    {
        Open("PlayButton");
        Run("click WaveSelect/Background/Button01");
        Frames(45);
        Assert.True(Shows("00:59:57"));
        // Submit changes the location at once, but the level name is only updated after the next
        // frame.
        Run("click GameplayBonusCountdown/SubmitButton");
        Assert.Equal("BuildingScreen", Location);
        Frames(1);
        Assert.Equal("Level_CityStreets", Application.loadedLevelName);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WebPromoShowsItsImageAndReleasesItOnHide()
    {
        Start();
        Run("open WebUpgradePromo");
        Frames(1);
        Assert.True(Shows("Upgrade") && Shows("Get the full game to play more levels!") && ShowsTexture("webPromoScreen"));
        // Opening HUD hides the promo, and the hidden promo's image is swapped for blackTexture.
        Run("open HUD");
        Assert.Equal("blackTexture", TestGame.Screen<GUIEd_Screen>("WebUpgradePromo").GetGUIObject("backgroundPanel/innerImagePanel")._object.texture.name);
    }
}
