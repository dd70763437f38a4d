/*
 * Checks the intro menu's buttons against build flags, product data and sign-in, its click delay,
 * and the incentive pop-up, driving the menu through TestGame commands and reading button activity
 * and clicked incentives from the facades. Starting with "key" and running 60 frames makes Upgrade
 * available where a plain Start shows it unavailable. Flags changed in try blocks are set back in
 * finally.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class IntroMenuTests
{
    /// <summary>
    /// GetGUIObject gives null for an unknown path, so this throws rather than answering false.
    /// </summary>
    static bool Active(string path) { return TestGame.Screen<GUIEd_Screen>("IntroMenu").GetGUIObject(path).isActive; }

    static bool Clicked(string incentive) { return Facades<PlayerDataFacade>.Instance.hasClickedIncentive(incentive); }

    [Fact]
    public void ButtonsFollowProductsAndBuildFlags()
    {
        Start();
        Assert.True(Shows("Upgrade (unavailable)") && Shows("Play") && Shows("My Account"));
        // Shows matches the whole text: "Upgrade (unavailable)" is shown while "Upgrade" is not.
        Assert.False(Shows("Upgrade"));
        Assert.True(Active("EnterCodeButton"));
        Assert.False(Active("EnterCodeDisabledButton") || Active("LegoLoginButton"));

        Start("key");
        Frames(60);
        Assert.True(Shows("Upgrade"));
        Assert.False(Shows("Upgrade (unavailable)"));
        try
        {
            // With sign-in and upgrades off the menu offers the mobile game and the disabled
            // enter-code button, and hides the disabled upgrade button.
            GameFacade.DO_ENABLE_SIGN_IN = GameFacade.DO_ENABLE_UPGRADES = false;
            Start();
            Assert.True(Shows("Get the mobile game") && Active("EnterCodeDisabledButton"));
            Assert.False(Active("EnterCodeButton") || Active("UpgradeDisabledButton"));
        }
        finally { GameFacade.DO_ENABLE_SIGN_IN = GameFacade.DO_ENABLE_UPGRADES = true; }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PlayAndMyAccountFollowTheirLinksOnceTheClickDelayIsOver()
    {
        Start();
        // A click straight after start is ignored; after 15 frames Play opens WaveSelect. Coming
        // back starts the delay again, so My Account needs 16 more frames.
        Run("click IntroMenu/PlayButton");
        Assert.Equal("IntroMenu", Location);
        Frames(15);
        Run("click IntroMenu/PlayButton");
        Assert.Equal("WaveSelect", Location);
        Run("click WaveSelect/BackButton");
        Run("click IntroMenu/MyAccountButton");
        Assert.Equal("IntroMenu", Location);
        Frames(16);
        Run("click IntroMenu/MyAccountButton");
        Assert.Equal("HighscoresScreen", Location);
        Assert.True(Clicked(ScreenManagerIntroMenu.CLICK_INCENTIVE_MY_ACCOUNT));
    }

    [Fact]
    public void EnterCodeNeedsASignInAndUpgradeAConnectionAndProductData()
    {
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Start("key");
        Frames(60);
        // The first click only signs the user in; the incentive counts as clicked after a later
        // click once the online answer arrives, and the missing "Enter Code" link is logged.
        Run("click IntroMenu/EnterCodeButton");
        Frames(1);
        Assert.True(Facades<BrainUserAccountFacade>.Instance.isSignedIn);
        Assert.True(Shows("Got a code? Enter it here!"));
        Assert.False(Clicked(ScreenManagerIntroMenu.CLICK_INCENTIVE_ENTER_CODE));
        Frames(16);
        Run("click IntroMenu/EnterCodeButton");
        Screen<ScreenManagerIntroMenu>("IntroMenu").SendMessage("OnEnterCodePressed_online", true); // a device answering at once
        Assert.True(Clicked(ScreenManagerIntroMenu.CLICK_INCENTIVE_ENTER_CODE));
        Assert.Contains("has no link 'Enter Code'", log.ToString());

        // Offline, Upgrade's answer raises the connect alert; accepting it requests a connection
        // and the menu stays.
        Application.internetReachability = NetworkReachability.NotReachable;
        Frames(16);
        Run("click IntroMenu/UpgradeButton");
        Screen<ScreenManagerIntroMenu>("IntroMenu").SendMessage("OnUpgradePressed_online", false);
        Assert.Contains("alert [Unable to connect to Google Play] [This feature needs an internet connection.]", log.ToString());
        Run("send DeepThought OnAlertAnswer accept");
        Assert.Contains("connection request acknowledged", log.ToString());
        Assert.Equal("IntroMenu", Location);
        try
        {
            // With upgrades off the Upgrade click ends, 31 frames later, in the QuestionPopUp with
            // the shop error.
            GameFacade.DO_ENABLE_UPGRADES = false;
            Start();
            Frames(16);
            Run("click IntroMenu/UpgradeButton");
            Frames(31);
            Assert.Equal("QuestionPopUp", Location);
            Assert.True(Shows("Unable to connect to the shop. Please try again later.") && Shows("Play"));
        }
        finally { GameFacade.DO_ENABLE_UPGRADES = true; }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void IncentivePopUpShowsTheGroupsTheFlagsAskFor()
    {
        Start();
        Frames(16);
        // The statistics badge shows until My Account has been visited once.
        Assert.True(Shows("See your statistics!"));
        Assert.False(Shows("More levels, weapons and armour!") || Shows("Got a code? Enter it here!"));
        Run("click IntroMenu/MyAccountButton");
        Run("click HighscoresScreen/BackButton");
        Frames(1);
        Assert.False(Shows("See your statistics!"));
        // With keepDevice the statistics badge stays hidden after the restart, and the key start
        // shows the upgrade badge instead.
        Start("key", keepDevice: true);
        Frames(60);
        Assert.True(Shows("More levels, weapons and armour!"));
        Assert.False(Shows("See your statistics!"));
        Run("click IntroMenu/PlayButton");
        Frames(1);
        Assert.False(Shows("More levels, weapons and armour!")); // the badges hide with the menu
        try
        {
            // Demo mode hides both badges even after a key start.
            GameFacade.IS_DEMO_MODE = true;
            Start("key");
            Frames(60);
            Assert.False(Shows("More levels, weapons and armour!") || Shows("See your statistics!"));
        }
        finally { GameFacade.IS_DEMO_MODE = false; }
    }
}
