/*
 * Tests the GUI screen layer and the DeepThought Neuron tree: screens share their objects with the
 * layout facade's docks, the flow facade follows links, goes back and keeps screens under
 * overlays, and Neuron.generate builds typed nodes from XML with path lookup, change notification
 * and default properties. The nested ChangeProbe neuron records the last path reported to it and,
 * when named mid, ends the report there.
 */
using System;
using System.IO;
using DeepThought;
using UnityEngine;
using Xunit;
using static TestGame;

public class GuiAndDataTests
{
    /// <summary>
    /// Keeps the path its onChange last received; returning true only for "mid" stops the change
    /// going higher, as the root's null seen shows.
    /// </summary>
    public class ChangeProbe : Neuron
    {
        public string seen;
        public ChangeProbe(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
        public override bool onChange(string path) { seen = path; return getName() == "mid"; }
    }

    [Fact]
    public void ScreensBuildTheirDocksUnderTheLayoutAndRefresh()
    {
        Start();
        GUIEd_Screen screen = TestGame.Screen<GUIEd_Screen>("IntroMenu");
        GUIScreenDock dock = Facades<GUILayoutFacade>.Instance.GetDock("IntroMenu");
        // The screen's _object is the very dock the layout facade keeps, on the same GameObject,
        // so GUI lookups resolve through the dock's neuron paths; an unknown path gives null.
        Assert.Same(screen._object, dock);
        Assert.Same(Facades<GUILayoutFacade>.Instance, dock.getParent());
        Assert.Same(screen.gameObject, dock.gameObject);
        Assert.Same(screen.GetGUIObject("UpgradeButton/Label")._object, dock.getNeuron("UpgradeButton/Label"));
        Assert.Null(screen.GetGUIObject("NoSuchButton"));
        Assert.True(Shows("See your statistics!"));
        try
        {
            // Demo mode hides the statistics incentive, but only after a refresh message and one
            // frame.
            GameFacade.IS_DEMO_MODE = true;
            screen.SendRefreshMessage();
            Frames(1);
            Assert.False(Shows("See your statistics!"));
        }
        finally { GameFacade.IS_DEMO_MODE = false; }

        Camera camera = Facades<GUIRenderFacade>.Instance.GetCamera("gui00");
        camera.aspect = 2f;
        // With aspect 2, viewport rect (0.5, 0, 0.5, 0.5) maps to world rect (0, 0, 10, 5); a null
        // camera gives an empty rect.
        Assert.Equal(new Rect(0f, 0f, 10f, 5f), GUIEd_Screen.GetWorldSpaceRectFromCamera(camera, new Rect(0.5f, 0f, 0.5f, 0.5f)));
        Assert.Equal(new Rect(0f, 0f, 0f, 0f), GUIEd_Screen.GetWorldSpaceRectFromCamera(null, new Rect(0.5f, 0f, 0.5f, 0.5f)));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FlowFollowsLinksGoesBackAndKeepsScreensUnderOverlays()
    {
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Start();
        FlowFacade flow = Facades<FlowFacade>.Instance;
        // An unknown link or location is only logged and leaves the location at IntroMenu.
        flow.FollowLink("Nowhere");
        flow.EnterLocation("NoSuchScreen");
        Assert.Contains("has no link 'Nowhere'", log.ToString());
        Assert.Contains("no location 'NoSuchScreen'", log.ToString());
        Assert.Equal("IntroMenu", Location);

        // The pop-up type is set before the link is followed, so it opens with the coming-soon
        // text while the menu's Play stays shown under it.
        ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.COMING_SOON);
        flow.FollowLink("QuestionPopUp");
        Frames(1);
        Assert.True(Shows("Play") && Shows("Coming soon!"));
        flow.FollowLink("Back");
        Frames(1);
        Assert.Equal("QuestionPopUp", flow.PreviousLocation);
        Assert.False(Shows("Coming soon!"));

        // GamePlayBonus hides both the menu and the wave select; GoBack("IntroMenu") returns
        // straight to the menu, skipping WaveSelect.
        flow.FollowLink("Play");
        flow.FollowLink("GamePlayBonus");
        Frames(1);
        Assert.True(Shows("Gameplay Bonus"));
        Assert.False(Shows("Main Menu") || Shows("Select a Wave"));
        flow.GoBack("IntroMenu");
        Frames(1);
        Assert.Equal("IntroMenu", Location);
        Assert.True(Shows("Main Menu"));
        Assert.False(Shows("Gameplay Bonus"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TreeMakesClassesByTagFindsPathsAndPassesChangesUp()
    {
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        // Attribute a="1" becomes child a with text "1", the dock tag makes a GUIScreenDock, and
        // the ChangeProbe tag makes the nested class.
        Neuron root = Neuron.generate("<ChangeProbe a=\"1\"><ChangeProbe name=\"mid\"><ChangeProbe name=\"low\"><leaf>x</leaf></ChangeProbe></ChangeProbe><dock name=\"D\"/></ChangeProbe>", null);
        Assert.Equal("1", root.getChild("a").Text);
        Assert.IsType<GUIScreenDock>(root.getChild("D"));
        // tryGetNeuron gives null silently, while getNeuron gives null and writes the missing name
        // to the console.
        Assert.Null(root.tryGetNeuron("mid/nothing"));
        Assert.DoesNotContain("nothing", log.ToString());
        Assert.Null(root.getNeuron("mid/nothing"));
        Assert.Contains("nothing", log.ToString());

        Neuron leaf = root.getNeuron("mid/low/leaf");
        Assert.Equal("x", leaf.Text);
        // The change reaches each ancestor with the path relative to it: low sees "leaf", mid sees
        // "low/leaf", and mid's true keeps it from the root.
        leaf.Text = "y";
        Assert.Equal("leaf", ((ChangeProbe)root.getNeuron("mid/low")).seen);
        Assert.Equal("low/leaf", ((ChangeProbe)root.getChild("mid")).seen);
        Assert.Null(((ChangeProbe)root).seen);

        // A missing property is added with the default text, an existing one keeps its value (a
        // stays "1"), and a later call with another default returns the same child.
        Assert.Equal("d", root.VerifyProperty("p", "d").Text);
        Assert.Equal("1", root.VerifyProperty("a", "d").Text);
        Assert.Same(root.getChild("p"), root.VerifyProperty("p", "e"));
    }
}
