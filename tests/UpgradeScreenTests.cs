/*
 * Walks the upgrade screen by clicking its arrows and checks page order, wrap-around, hidden pages
 * and the Completed mark for owned or bundle-covered packs. Start boots with a store key and marks
 * the given SKUs as owned in the store before the 40 frames in which the store answers, so
 * ownership arrives as store data. Shop opens the screen from the intro menu. Page clicks an arrow
 * once for each title and checks that the title is drawn. Showing checks that a page shows exactly
 * one of Completed or Buy.
 */
using UnityEngine;
using Xunit;

public class UpgradeScreenTests
{
    static void Start(params string[] owned)
    {
        TestGame.Start("test-key");
        foreach (string sku in owned) Prime31.GoogleIAB.testSetOwned(sku, true);
        TestGame.Frames(40);
    }

    static void Shop()
    {
        TestGame.Run("click IntroMenu/UpgradeButton");
        TestGame.Frames(40);
        Assert.Equal("Upgrade", TestGame.Location);
    }

    static void Page(string arrow, params string[] titles)
    {
        foreach (string title in titles)
        {
            TestGame.Run("click Upgrade/" + arrow + "Button");
            // One frame after each click lets the new page be drawn before Shows checks it.
            TestGame.Frames(1);
            Assert.True(TestGame.Shows(title), title);
        }
    }

    static void Showing(string title, bool completed)
    {
        Assert.True(TestGame.Shows(title));
        Assert.Equal(completed, TestGame.Shows("Completed"));
        Assert.Equal(!completed, TestGame.Shows("Buy"));
    }

    [Fact]
    public void PagesInProductOrderWrapBothWaysBuyUnpaidRestoreAndBack()
    {
        Start();
        Facades<PurchaseFacade>.Instance.getProduct("ArmourPackOne").productNumber = 9; // pages follow the numbers, not the layout
        Shop();
        Assert.True(TestGame.Shows("Armour Pack") && TestGame.Shows("$0.99") && TestGame.Shows("+300"));
        // Six right clicks cycle through all seven pages back to Armour Pack, which now sorts
        // last; one left click then wraps to Everything Pack.
        Page("Right", "Weapon Pack", "Level Pack", "Sports Pack", "Combo Pack Two", "Everything Pack", "Armour Pack");
        Page("Left", "Everything Pack");
        Assert.True(TestGame.Shows("Everything for $4.99") && TestGame.Shows("+2000"));
        Assert.False(TestGame.Shows("Restore Purchases"));
        // Neither the purchase nor the hidden restore changes anything: the screen stays on the
        // same unowned page, with no wait message and no saved key.
        foreach (string command in new[] { "click Upgrade/PurchaseButton", "send Upgrade OnRestorePressed" }) // restore's button is hidden on this store
        {
            TestGame.Run(command);
            TestGame.Frames(1);
            Assert.Equal("Upgrade", TestGame.Location);
            Assert.False(TestGame.Shows("Please wait..."));
            Showing("Everything Pack", false);
        }
        Assert.False(PlayerPrefs.HasKey("EverythingPack"));
        TestGame.Run("click Upgrade/BackButton");
        Assert.Equal("IntroMenu", TestGame.Location);
        // Back returns to whichever location opened the screen, not always the intro menu.
        TestGame.Run("open BuildingScreen");
        TestGame.Run("open Upgrade");
        TestGame.Run("click Upgrade/BackButton");
        Assert.Equal("BuildingScreen", TestGame.Location);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PagesHiddenByBuildFlagsOrMissingProduct()
    {
        // The static build flag is restored in finally, so later tests see season two levels
        // again.
        GameFacade.DO_ENABLE_SEASON_TWO_LEVELS = false;
        try
        {
            Start();
            Facades<PurchaseFacade>.Instance.getProduct("LevelPackOne").hasExternalData = false; // the store did not list it
            Shop();
            Assert.True(TestGame.Shows("Sports Pack") && TestGame.Shows("Only $1.99"));
            // With season two off and Level Pack lacking store data, only four pages cycle:
            // Sports, Armour, Weapon and Combo.
            Page("Right", "Armour Pack", "Weapon Pack", "Combo Pack", "Sports Pack", "Armour Pack");
            // Giving the weapon page's object an id that no product matches must not raise an
            // exception when paging onto it.
            TestGame.Screen<GUIEd_Screen>("Upgrade").GetGUIObject("P_WEAPON_PACK_ONE").name = "P_RETIRED"; // a page whose product is gone
            Page("Right", "Weapon Pack");
            Assert.Empty(Engine.Exceptions);
        }
        finally { GameFacade.DO_ENABLE_SEASON_TWO_LEVELS = true; }
    }

    [Fact]
    public void OwnedAndBundleCoveredPacksShowCompleted()
    {
        Start("combo_pack_two");
        Shop();
        // Owning Combo Pack Two completes its own page only; Everything Pack and Sports Pack stay
        // buyable.
        Showing("Everything Pack", false);
        Page("Left", "Combo Pack Two");
        Showing("Combo Pack Two", true);
        Page("Left", "Sports Pack");
        Showing("Sports Pack", false);
        // Owning Everything Pack marks the Armour Pack page Completed, since the bundle covers it.
        Start("everything_pack");
        Shop();
        Page("Right", "Armour Pack");
        Showing("Armour Pack", true);
    }
}
