/*
 * Checks that a second DeepThoughtRef given the same prefab leaves the first DeepThoughtBehaviour
 * as the instance, and that only the intro menu is drawn, not the wave selection screen.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void DeepThoughtIsMadeOnceAndTheCameraDrawsOnlyTheShownScreens()
    {
        TestGame.Start();
        DeepThoughtBehaviour first = DeepThoughtBehaviour.Instance;
        new GameObject("Second").AddComponent<DeepThoughtRef>().deepThought = Resources.Load("DeepThought") as GameObject;
        TestGame.Frames(1);

        Assert.Same(first, DeepThoughtBehaviour.Instance);
        Assert.Equal("IntroMenu", TestGame.Location);
        Assert.True(TestGame.Shows("Play"));
        Assert.False(TestGame.Shows("Select a Wave"));
        Assert.Empty(Engine.Exceptions);
    }
}
