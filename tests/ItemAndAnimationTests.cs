/*
 * Drives the game through TestGame's host commands to check three things: the item menu lists
 * owned consumables, and using one heals the hero, unpauses and returns to the HUD; the hero's run
 * and idle clips follow movement until a special clip plays over them; and the frame counter and
 * the texture applier work. Spawn is the shared setup: it starts a fresh game, opens a location,
 * spawns the camera and the hero, then runs one frame before reading PlayerController.Instance.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ItemAndAnimationTests
{
    static PlayerController Spawn(string location)
    {
        TestGame.Start();
        TestGame.Run("open " + location);
        TestGame.Run("spawn GameCamera 0 0 0");
        TestGame.Run("spawn Hero 0 0 0");
        TestGame.Frames(1);
        return PlayerController.Instance;
    }

    [Fact]
    public void ItemMenuShowsOwnedItemsAndUsingOneHealsTheHeroAndResumes()
    {
        PlayerController hero = Spawn("ItemMenu");
        Assert.True(TestGame.Shows("Medkit") && TestGame.Shows("3") && TestGame.Shows("SpeedBoost") && TestGame.Shows("2"));
        // Only two item kinds are owned, so the third button slot is expected to be inactive.
        Assert.False(TestGame.Screen<GUIEd_Object>("ItemMenu/Background/ItemButton3").isActive);

        hero.takeDamage(60);
        // The time scale is zeroed first, so the later check proves that the click itself resumes
        // play.
        Time.timeScale = 0;
        TestGame.Run("click ItemMenu/Background/ItemButton1");
        Assert.Equal(90, hero.currentHealth);
        // Using one Medkit drops its count from the 3 shown to 2; entry 0 of getItems is the
        // Medkit here.
        Assert.Equal(2, Facades<ExpendableItemFacade>.Instance.getItems()[0].numberOwned);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("HUD", TestGame.Location);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RunAndIdleFollowMovementUntilASpecialClipOverridesThem()
    {
        Animation anim = Spawn("HUD").GetComponent<Animation>();
        TestGame.Frames(1);
        Assert.True(anim.IsPlaying("idle_lower") && anim.IsPlaying("idle_upper"));
        TestGame.Run("hold RightArrow");
        // Holding the arrow for five frames must swap both idle halves for the run halves.
        TestGame.Frames(5);
        Assert.True(anim.IsPlaying("run_lower") && anim.IsPlaying("run_upper"));
        Assert.False(anim.IsPlaying("idle_lower"));
        Assert.Equal(1.8f, anim["run_lower"].speed, 2); // 6 units/s over 4, times 1.2

        TestGame.Run("send Hero playSpecialAnim death_06");
        TestGame.Run("release RightArrow");
        TestGame.Frames(15);
        // While death_06 plays, releasing the arrow has not yet turned run_lower back to idle.
        Assert.True(anim.IsPlaying("death_06") && anim.IsPlaying("run_lower"));
        TestGame.Frames(20);
        // Once the special clip has ended, 35 frames after it was sent, the idle clip takes over.
        Assert.False(anim.IsPlaying("death_06"));
        Assert.True(anim.IsPlaying("idle_lower"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FpsCounterPrintsTheFramesOfEachSecondAndMatAndTexAppliesItsTextures()
    {
        TestGame.Start();
        TestGame.Run("spawn GameCamera 0 0 0");
        StringWriter output = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        // The original writer is restored in finally, so a failing frame cannot leave later tests
        // writing into this buffer.
        try { TestGame.Frames(61); }
        finally { System.Console.SetOut(console); }
        // The test expects 30 frames per simulated second, so 61 frames cover two full seconds and
        // the counter prints two lines of 30.
        Assert.Equal(2, System.Array.FindAll(output.ToString().Split('\n'), l => l.Trim() == "30").Length);

        MatAndTex matAndTex = new MatAndTex { material = new Material() };
        Texture texture = new Texture();
        matAndTex.textures["_MainTex"] = texture;
        // reApply pushes each entry of textures onto the material under its property name.
        matAndTex.reApply();
        // The stand-in Material has no GetTexture to read it back with.
        var set = (Dictionary<string, Texture>)typeof(Material).GetField("_textures", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(matAndTex.material);
        // Same rather than Equal: the material must hold the very instance that was put in the
        // dictionary.
        Assert.Same(texture, set["_MainTex"]);
    }
}
