/*
 * Spawns the hero into an opened HUD with a game camera through TestGame commands, then checks its
 * starting stats, camera-relative movement, aiming and firing, death and falling, knock-down,
 * weapon cycling and timed item effects. Spawn restarts the game every time, so each test starts
 * from fresh player data, and after one frame PlayerController.Instance is the new hero.
 */
using UnityEngine;
using Xunit;

public class HeroTests
{
    static PlayerController Spawn(string at = "0 0 0")
    {
        TestGame.Start();
        TestGame.Run("open HUD");
        TestGame.Run("spawn GameCamera 0 0 0");
        TestGame.Run("spawn Hero " + at);
        TestGame.Frames(1);
        return PlayerController.Instance;
    }

    /// <summary>
    /// The ranged attack the first auto-fire script will use next, which follows the selected
    /// weapon, as the cycling test shows.
    /// </summary>
    static RangedAttack Gun(PlayerController hero) { return hero.weaponAutoFireScripts[0].nextRangedAttack; }

    [Fact]
    public void HeroStartsFromPlayerDataMovesAlongTheCameraAndCountsItsShots()
    {
        PlayerController hero = Spawn();
        Statistic shots = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "shotsFired");
        Assert.Equal(100, hero.currentHealth);
        Assert.Equal(50f, hero.currentSpeed);
        Assert.Equal(15f, Gun(hero).primaryDamage); // Blaster's 10 with corePower 50

        // Fifteen frames of RightArrow move the hero 3 units along x with no z drift and turn it
        // to face 90 degrees.
        TestGame.Run("hold RightArrow");
        TestGame.Frames(15);
        TestGame.Run("release RightArrow");
        Assert.Equal(3f, hero.transform.position.x, 2);
        Assert.Equal(0f, hero.transform.position.z, 2);
        Assert.Equal(90f, hero.transform.eulerAngles.y, 0);

        // The enemy becomes the aim target within 75 frames but no shot is fired until Space is
        // held; 30 frames of fire kill it and count 4 shots.
        TestGame.Run("spawn Enemy 3 0 6");
        TestGame.Frames(75);
        Assert.Equal("Enemy(Clone)", hero.currentAimTarget.name);
        Assert.Equal(0f, shots.StatValue);
        TestGame.Run("hold Space");
        TestGame.Frames(30);
        Assert.Null(GameObject.Find("Enemy(Clone)"));
        Assert.Equal(4f, shots.StatValue);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DeathEndsTheLevelAfterItsClipAndAFallAfterTheGracePeriod()
    {
        PlayerController hero = Spawn();
        // Negative damage leaves health at 100, and 130 damage stops it at 0 rather than going
        // below.
        hero.takeDamage(-50);
        Assert.Equal(100, hero.currentHealth);
        hero.takeDamage(130);
        Assert.Equal(0, hero.currentHealth);
        // "Wave failed!" shows while still on HUD; three frames later the level has ended back at
        // IntroMenu in FrontEnd, the hero is gone and one game is counted.
        TestGame.Frames(30);
        Assert.True(TestGame.Shows("Wave failed!"));
        Assert.Equal("HUD", TestGame.Location);
        TestGame.Frames(3);
        Assert.Equal("IntroMenu", TestGame.Location);
        Assert.Equal("FrontEnd", Application.loadedLevelName);
        Assert.Null(PlayerController.Instance);
        Assert.Equal(1f, Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "gamesPlayed").StatValue);

        Assert.True(Spawn("0 -11 0").IsDead); // below EnemyWaveManager.killHeight
        // A fall ends the level only after 88 frames and a few more, a longer wait than the death
        // clip above.
        TestGame.Frames(88);
        Assert.Equal("HUD", TestGame.Location);
        TestGame.Frames(4);
        Assert.Equal("IntroMenu", TestGame.Location);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void KnockDownPushesFlatAndStopsTheHeroUntilItRecovers()
    {
        PlayerController hero = Spawn();
        TestGame.Run("hold UpArrow");
        // The knock-down force moves the hero 1 unit along x and none along z even with UpArrow
        // held, while death_06 plays; 16 frames later it walks forward again.
        hero.applyForce(new Vector3(1, 5, 0), 2, true);
        TestGame.Frames(30);
        hero.applyForce(Vector3.right, 0, false); // a push without knock-down before it runs out
        Assert.Equal(1f, hero.transform.position.x, 1);
        Assert.Equal(0f, hero.transform.position.z);
        Assert.True(hero.GetComponent<Animation>().IsPlaying("death_06"));
        TestGame.Frames(16);
        Assert.True(hero.transform.position.z > 0);
        Assert.True(hero.GetComponent<AnimationControls>().enabled);
        Assert.False(hero.GetComponent<Animation>().IsPlaying("death_06"));
    }

    [Fact]
    public void WeaponsCycleThroughBothSlotsAndTheOverrideTakesTheFirst()
    {
        PlayerController hero = Spawn();
        // cycleWeapon alternates Blaster and Shotgun; with the private _weaponOverride set to
        // Shotgun, two cycles still leave slot 0 holding Shotgun.
        TestGame.Run("send Hero cycleWeapon");
        Assert.Equal("Shotgun", Gun(hero).name);
        Assert.Equal(6.45f, Gun(hero).range, 3);
        TestGame.Run("send Hero cycleWeapon");
        Assert.Equal("Blaster", Gun(hero).name);

        typeof(PlayerDataFacade).GetField("_weaponOverride", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(Facades<PlayerDataFacade>.Instance, "Shotgun");
        TestGame.Run("send Hero cycleWeapon");
        TestGame.Run("send Hero cycleWeapon");
        Assert.Equal(0, hero.currWeaponIndex);
        Assert.Equal("Shotgun", Gun(hero).name);
    }

    [Fact]
    public void AnItemUsedGivesItsTimedEffect()
    {
        PlayerController hero = Spawn();
        // SpeedBoost raises speed from 50 to 75 and leaves one owned in item slot 1; 310 frames
        // later speed is back to 50.
        TestGame.Run("send Hero useItem SpeedBoost");
        Assert.Equal(75f, hero.currentSpeed);
        Assert.Equal(1, Facades<ExpendableItemFacade>.Instance.getItems()[1].numberOwned);
        TestGame.Frames(310);
        Assert.Equal(50f, hero.currentSpeed);
    }
}
