/*
 * Plays the gems scene with the host's click and wait commands and reads GemSpawner's private
 * fields by reflection to check the timer, the difficulty modifier and which gem counts as right.
 * xUnit builds a new instance for each test, so the constructor's Random.InitState(1) gives every
 * test the same deals.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GemTests : SceneTests
{
    private static GemSpawner Spawner => Get<GemSpawner>("GemSpawner");

    /// <summary>
    /// Reads a private int field of the GemSpawner object; the cast throws if the field is not an
    /// int.
    /// </summary>
    private static int Private(string field) => (int)typeof(GemSpawner).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Spawner);

    /// <summary>
    /// The first of Gem0 to Gem8 whose type equals intToBe when right is true, or differs from it
    /// when false; First throws if none does.
    /// </summary>
    private static string GemOf(bool right) => Enumerable.Range(0, 9).Select(i => "Gem" + i).First(_g => (Get<SingleGem>(_g).myInt == Private("intToBe")) == right);

    public GemTests()
    {
        Random.InitState(1);
    }

    [Fact]
    public void RightTapsAddTimeAndDealAgainRaisingDifficultyEverySecondWinUntilTimeRunsOut()
    {
        Start("gems");
        Assert.Equal(-4, Private("currentDifficultyModifier"));
        Run("click GemSpawner TapThisButton " + GemOf(true), "wait 0.02");
        Assert.Equal("12.0", TextOf("TimerText"));
        Assert.Equal(-4, Private("currentDifficultyModifier"));
        Run("click GemSpawner TapThisButton " + GemOf(true));
        Assert.Equal(-3, Private("currentDifficultyModifier"));
        // At the default frame length this runs 750 frames of 0.02 seconds.
        Run("wait 15");
        Assert.True(Shown("GameOverScreen"));
        Run("click GemSpawner PressRestart", "wait 0.02");
        Assert.False(Shown("GameOverScreen"));
        Assert.Equal("10.0", TextOf("TimerText"));
    }

    [Fact]
    public void AWrongTapCostsASecondAndKeepsTheDeal()
    {
        Start("gems");
        string _wrong = GemOf(false);
        int _dealt = Get<SingleGem>(_wrong).myInt;
        Run("click GemSpawner TapThisButton " + _wrong, "wait 0.02");
        Assert.Equal("9.0", TextOf("TimerText"));
        Assert.Equal(_dealt, Get<SingleGem>(_wrong).myInt);
    }

    [Fact]
    public void ARestartPlaysTheFirstDifficultyTwiceAgain()
    {
        Start("gems");
        Run("click GemSpawner TapThisButton " + GemOf(true), "click GemSpawner PressRestart", "click GemSpawner TapThisButton " + GemOf(true));
        Assert.Equal(-4, Private("currentDifficultyModifier"));
    }

    [Fact]
    public void TheGemToTapIsTheFirstMostCommonTypeDealt()
    {
        Start("gems");
        for (int i = 0; i < 20; i++)
        {
            int[] _dealt = Enumerable.Range(0, 9).Select(g => Get<SingleGem>("Gem" + g).myInt).ToArray();
            int[] _counts = Enumerable.Range(0, 6).Select(t => _dealt.Count(_d => _d == t)).ToArray();
            // IndexOf finds the lowest type among those tied for the highest count, which is what
            // first most common means here.
            Assert.Equal(System.Array.IndexOf(_counts, _counts.Max()), Private("intToBe"));
            Run("click GemSpawner TapThisButton " + GemOf(true));
        }
    }
}
