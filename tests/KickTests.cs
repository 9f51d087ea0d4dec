/*
 * Drives the kick scene through text commands sent to Host and checks UI text, visibility, saved
 * preferences and captured console output. SceneTests clears PlayerPrefs and redirects the console
 * for each test, so every test starts from empty saved data. Start loads a scene, lets 0.02
 * seconds pass, then runs the given commands in order. Tests seed PlayerPrefs before Start because
 * the scene reads them when it starts, and several tests call Start twice to check what the second
 * start restores from what the first one saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTests
{
    /// <summary>
    /// Console output lands here from the constructor on; tests read it with ToString and may clear
    /// its builder to look only at later output.
    /// </summary>
    protected readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test; deleting all
    /// prefs stops one test's scores and purchases from leaking into the next.
    /// </summary>
    protected SceneTests()
    {
        PlayerPrefs.DeleteAll();
        System.Console.SetOut(output);
    }

    protected static void Start(string scene, params string[] commands)
    {
        Host.Start(scene);
        // Lets the scene run for 0.02 seconds before any command, so its start-up has happened
        // before the first click or key.
        Run("wait 0.02");
        Run(commands);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string _command in commands)
        {
            Host.Run(_command);
        }
    }

    /// <summary>
    /// Uses Find's result directly, so a missing name throws here, while Shown treats a missing
    /// object as hidden.
    /// </summary>
    protected static T Get<T>(string name) where T : Component => Engine.Find(name).GetComponent<T>();

    protected static bool Shown(string name) => Engine.Find(name)?.activeInHierarchy == true;

    protected static string TextOf(string name) => Get<Text>(name).text;

    /// <summary>
    /// Only active objects with exactly this name are counted.
    /// </summary>
    protected static int Count(string name) => Engine.activeObjects.Count(_o => _o.name == name);
}

public class KickTests : SceneTests
{
    private static GameController Controller => GameController.Instance;

    [Fact]
    public void StartShowsSavedScoresOwnedCharactersAndSoundSettingAndReportsSessions()
    {
        PlayerPrefs.SetInt("BestScore", 7);
        PlayerPrefs.SetInt("ToteStars", 12);
        PlayerPrefs.SetInt("Player3", 1);
        // Stored 0 ends with the listener disabled and SoundOff shown, so a 0 here means sound is
        // off.
        PlayerPrefs.SetInt("Mute", 0);
        Start("kick");
        Assert.Equal("7", TextOf("BestScoreText"));
        Assert.Equal("12", TextOf("TotalStarsText"));
        Assert.True(Get<KickyKick>("Kicker").peopleOwned[3]);
        Assert.False(Get<AudioListener>("MainCamera").enabled);
        Assert.True(Shown("SoundOff"));
        Assert.Contains("FB: app activated", output.ToString());
        Assert.Contains("Tenjin: connected", output.ToString());
    }

    [Fact]
    public void BrowsingWrapsAndShowsTheLockWithItsCostOrTheHand()
    {
        // Going left from the first character wraps to Person13, which is locked at cost 850, so
        // the hand and swipe hint stay hidden.
        Start("kick", "click Kicker ChangePersonLeft");
        Assert.True(Shown("Person13"));
        Assert.False(Shown("Person0"));
        Assert.True(Shown("Lock"));
        Assert.Equal("850", TextOf("LockCost"));
        Assert.False(Shown("Hand") || Shown("SwipeText"));
        // Going right from 13 wraps back to Person0, which counts as owned with no saved pref, so
        // the lock hides and the hint shows.
        Run("click Kicker ChangePerson");
        Assert.True(Shown("Person0"));
        Assert.True(Shown("Hand") && Shown("SwipeText"));
        Assert.False(Shown("Lock"));
    }

    [Fact]
    public void BuyingTheShownCharacterSpendsStarsAndSavesOwnership()
    {
        PlayerPrefs.SetInt("ToteStars", 20);
        // Person1 costs 5: 20 stars minus 5 leaves 15, ownership is saved as Player1 = 1, and the
        // second Start shows the balance was saved too.
        Start("kick", "click Kicker ChangePerson", "click GameController ClickedOnLockSymbol");
        Assert.Equal("15", TextOf("TotalStarsText"));
        Assert.Equal(1, PlayerPrefs.GetInt("Player1", 0));
        Assert.True(Shown("Hand"));
        Start("kick");
        Assert.Equal("15", TextOf("TotalStarsText"));
    }

    [Fact]
    public void BuyingWithTooFewStarsDoesNothing()
    {
        PlayerPrefs.SetInt("ToteStars", 3);
        // 3 stars is below Person1's cost of 5, so stars, ownership and the lock stay as they
        // were.
        Start("kick", "click Kicker ChangePerson", "click GameController ClickedOnLockSymbol");
        Assert.Equal("3", TextOf("TotalStarsText"));
        Assert.False(Get<KickyKick>("Kicker").peopleOwned[1]);
        Assert.True(Shown("Lock"));
    }

    [Fact]
    public void SoundSwitchesOffEverywhereIsRestoredOnTheNextStartAndPTogglesTheListener()
    {
        // Switching off and then starting again checks that the setting is saved and read back.
        Start("kick", "click GameController SwitchAudio");
        Start("kick");
        Assert.False(Get<AudioListener>("MainCamera").enabled);
        Assert.True(Shown("SoundOff") && !Shown("SoundOn"));
        Assert.True(Get<AudioSource>("StarSound").mute && Get<AudioSource>("SecondSound").mute && Get<AudioSource>("ThirdSound").mute);
        Run("key P 2");
        Assert.True(Get<AudioListener>("MainCamera").enabled);
    }

    [Fact]
    public void SwipeStartsARoundAndBottlesSpawnOnlyDuringIt()
    {
        // A second in the menu spawns no bottle; after the swipe, 0.1 seconds is enough for the
        // first.
        Start("kick", "wait 1");
        Assert.Equal(0, Count("Bottle"));
        Run("click GameController Swipeyyyyy", "wait 0.1");
        Assert.Equal(GameController.GameState.Ingame, Controller.currentGameState);
        Assert.Equal("InGameMenuStartAnim", Get<Animator>("InGameUI").state);
        Assert.Equal(1, Count("Bottle"));
    }

    [Fact]
    public void TheCharacterARoundStartedWithIsShownAndSelectedOnTheNextStart()
    {
        PlayerPrefs.SetInt("Player2", 1);
        // Two steps right reach Person2, owned through Player2; the round started with it makes it
        // the shown character on the next start, and browsing continues from there.
        Start("kick", "click Kicker ChangePerson", "click Kicker ChangePerson", "click GameController Swipeyyyyy");
        Start("kick");
        Assert.True(Shown("Person2") && Shown("Hand"));
        Assert.False(Shown("Person0"));
        Run("click Kicker ChangePerson");
        Assert.True(Shown("Person3") && Shown("Lock"));
    }

    [Fact]
    public void SwipeOnALockedCharacterStartsNoRound()
    {
        // Person1 is locked with no saved prefs, so the swipe leaves the state at Menu.
        Start("kick", "click Kicker ChangePerson", "click GameController Swipeyyyyy", "wait 1");
        Assert.Equal(GameController.GameState.Menu, Controller.currentGameState);
        Assert.Equal(0, Count("Bottle"));
    }

    [Fact]
    public void KickScoresEachBottleInTheBandOnceWithRisingStarSound()
    {
        // At 2.2 seconds the first bottle is in the kick band: the kick scores 1, spins its lid
        // and plays the star sound at pitch 1.
        Start("kick", "click GameController Swipeyyyyy", "wait 2.2", "key Space", "wait 0.5");
        Assert.Equal("1", TextOf("ScoreText"));
        Assert.Equal("BottleSpinAnim", Get<Animator>("Lid").state);
        Assert.Equal(1f, Get<AudioSource>("StarSound").pitch, 3);
        Assert.Contains("Handheld: vibrate", output.ToString());
        // The same bottle is still in reach but already counted, so the score stays 1.
        Run("key Space", "wait 0.5");
        Assert.Equal("1", TextOf("ScoreText"));
        // The next bottle scores 2 and the pitch rises by 0.1, from 1 to 1.1.
        Run("wait 0.5", "key Space", "wait 0.5");
        Assert.Equal("2", TextOf("ScoreText"));
        Assert.Equal(1.1f, Get<AudioSource>("StarSound").pitch, 3);
        Run("click Leg PlayKickSound", "click Leg MakeParticleEffectHoppon");
        Assert.Equal(1, Get<AudioSource>("SwipeSound").timesPlayed);
        Assert.True(Shown("KickParticles"));
    }

    [Fact]
    public void AMissedBottleEndsTheRoundBanksTheScoreAndBurstsStarsHalfASecondLater()
    {
        Start("kick", "click GameController Swipeyyyyy", "wait 2.2", "key Space");
        // Steps in 0.02-second waits until the round ends, so the test does not hang on exactly
        // when a bottle passes unkicked.
        while (Controller.currentGameState == GameController.GameState.Ingame)
        {
            Run("wait 0.02");
        }
        Assert.Equal("InGameMenuGameoverAnim", Get<Animator>("InGameUI").state);
        // No stars at 0.46 seconds and five at 0.52 bracket the half-second delay.
        Run("wait 0.46");
        Assert.Equal(0, Count("Star"));
        Run("wait 0.06");
        Assert.Equal(5, Count("Star"));
        // The single point becomes both the best score and the saved star total.
        Assert.Equal(1, PlayerPrefs.GetInt("BestScore", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("ToteStars", 0));
        Assert.Equal("1", TextOf("BestScoreText"));
    }

    [Fact]
    public void AMissWithNoScoreKeepsTheRoundOn()
    {
        // With nothing scored, 4.5 seconds of passing bottles do not end the round and ToteStars
        // is never written, so GetInt returns the -1 default.
        Start("kick", "click GameController Swipeyyyyy", "wait 4.5");
        Assert.Equal(GameController.GameState.Ingame, Controller.currentGameState);
        Assert.Equal(0, Count("Star"));
        Assert.Equal(-1, PlayerPrefs.GetInt("ToteStars", -1));
    }

    [Fact]
    public void ResumeReportsANewSession()
    {
        Start("kick");
        // Clearing the captured text lets the asserts see only what pause and resume print.
        output.GetStringBuilder().Clear();
        Run("pause");
        Assert.Equal("", output.ToString());
        Run("resume");
        Assert.Contains("FB: app activated", output.ToString());
        Assert.Contains("Tenjin: connected", output.ToString());
    }
}
