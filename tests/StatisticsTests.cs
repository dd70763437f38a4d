/*
 * Checks how a Statistic merges values under each rule, and that stored values persist across a
 * restart on the same device. Stat looks up a statistic by tag and name for the current player.
 */
using DeepThought;
using Xunit;

public class StatisticsTests
{
    static Statistic Stat(string tag, string name) { return Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(tag, name); }

    [Fact]
    public void EachRuleMergesNewValuesItsOwnWay()
    {
        TestGame.Start();
        // A facade of its own data replaces the game's one.
        Neuron.generate("<StatisticsFacade><statistics><T><over rule=\"OVERRIDE_ALWAYS\"/><inc rule=\"INCREMENT\" default=\"1\"/>" +
            "<high rule=\"KEEP_HIGHEST\"/><low rule=\"KEEP_LOWEST\" default=\"1\"/><mul rule=\"MULTIPLY\" default=\"2\"/>" +
            "<once rule=\"KEEP_IF_DIRTY\"/><none rule=\"NO_RULE\" default=\"4\" tags=\"X, Y\"/><odd rule=\"SOMETIMES\" default=\"4\"/>" +
            "</T></statistics></StatisticsFacade>", null).onMessage(Neuron.generate("<initialise/>", null), null);
        // Each statistic tagged T receives 5, 3 and 7 in that order.
        foreach (Statistic s in Facades<StatisticsFacade>.Instance.getStatisticsWithTag("T"))
            foreach (float v in new[] { 5f, 3f, 7f })
                s.modifyStat(v);

        Assert.Equal(7f, Stat("T", "over").StatValue);
        // INCREMENT adds to its default: 1 + 5 + 3 + 7 = 16.
        Assert.Equal(16f, Stat("T", "inc").StatValue);
        Assert.Equal(7f, Stat("T", "high").StatValue);
        Assert.Equal(3f, Stat("T", "low").StatValue); // the first value replaces the default
        // MULTIPLY multiplies its default by each value: 2 × 5 × 3 × 7 = 210.
        Assert.Equal(210f, Stat("T", "mul").StatValue);
        // KEEP_IF_DIRTY keeps the first value, 5, and ignores the later ones.
        Assert.Equal(5f, Stat("T", "once").StatValue);
        // NO_RULE keeps its default 4, and its extra tag Y also finds it.
        Assert.Equal(4f, Stat("Y", "none").StatValue);
        // An unknown rule name leaves the default untouched.
        Assert.Equal(4f, Stat("T", "odd").StatValue);
        // The tags attribute only adds lookups for the statistic that carries it, so over has no X
        // tag.
        Assert.Null(Stat("X", "over"));
    }

    [Fact]
    public void StoredValuesSurviveARestartAndKeepTheirRule()
    {
        TestGame.Start();
        Stat("Global", "shotsFired").modifyStat(3);
        Stat("CityStreets", "bestWave").modifyStat(5);
        TestGame.Start(keepDevice: true);
        Stat("Global", "shotsFired").modifyStat(2);
        Stat("CityStreets", "bestWave").modifyStat(2);
        // shotsFired adds 3 and then 2 across the restart, giving 5; bestWave keeps the highest, 5
        // over 2; an untouched level's value reads 0.
        Assert.Equal(5f, Stat("Global", "shotsFired").StatValue);
        Assert.Equal(5f, Stat("CityStreets", "bestWave").StatValue);
        Assert.Equal(0f, Stat("ShoppingMall", "bestWave").StatValue);
    }
}
