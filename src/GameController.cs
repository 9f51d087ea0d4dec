/*
 * Runs the menu and in-game flow of the kicking game and keeps player progress in PlayerPrefs:
 * best score, star total, selected character, owned characters and the mute flag. Start loads
 * these and applies the saved audio state. Swipeyyyyy starts a round only when the selected
 * character is unlocked. SwitchState ends a round by adding the kicker's score to the stars.
 * ClickedOnLockSymbol spends stars to buy the shown character, and Update enables the bottle
 * spawner only while in game.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : Singleton<GameController>
{
    [SerializeField]
    private BottleSpawnerScript bottleSpawner;
    [SerializeField]
    private Animator ingameUIAnimator;
    [SerializeField]
    private AudioSource starSound, secondSound, thirdSound;
    [SerializeField]
    private AudioListener theMainListener;
    [SerializeField]
    private KickyKick kicker;

    [SerializeField]
    private Text bestEverScoreText;

    [SerializeField]
    private GameObject soundOnObject, soundOffObject;

    public bool audioOn = true;

    public enum GameState
    {
        Menu,
        Ingame
    }

    public GameState currentGameState;

    public int bestScoreEver, totalStars;

    [SerializeField]
    private GameObject lockObject, handObject, swipeTextObject;

    [SerializeField]
    private Text lockCost;
    public int currentlySelectedPerson;

    [SerializeField]
    private Text totalStarsText;

    [SerializeField]
    private CurrencyExplosion coinBlastInnit;
    [SerializeField]
    private Transform spawnForStars;

    /// <summary>
    /// Base pitch for the star sound; it is reset to 0.9 at each round start, so the first star of
    /// a round plays at 1.0.
    /// </summary>
    private float currentPlayPitch = 0.9f;

    protected GameController()
    {
    }

    // Use this for initialization
    private void Start()
    {
        // Starts with the lock hidden and the hand shown, whatever character was saved.
        SetupMainMenu(true, 0);

        currentGameState = GameState.Menu;

        bestScoreEver = PlayerPrefs.GetInt("BestScore", 0);
        totalStars = PlayerPrefs.GetInt("ToteStars", 0);

        currentlySelectedPerson = PlayerPrefs.GetInt("CurrentlySelected", 0);
        kicker.ChangePersonInt(currentlySelectedPerson);

        SetAllPeopleOwnedData();

        if (PlayerPrefs.GetInt("Mute", 1) == 1)
        {
            audioOn = true;
        }
        else
        {
            audioOn = false;
        }

        // Inverted here because SwitchAudio flips it back, so the saved state ends up applied to
        // the listener, sounds and icons; a stored 1 gives false here, then true after
        // SwitchAudio.
        audioOn = !audioOn;

        SwitchAudio();

        bestEverScoreText.text = bestScoreEver.ToString();
        totalStarsText.text = totalStars.ToString();

        if (Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.ActivateApp();
        }
        else
        {
            Facebook.Unity.FB.Init(() =>
            {
                Facebook.Unity.FB.ActivateApp();
            });
        }

        Tenjin.getInstance("YOUR_TENJIN_API_KEY").Connect();
    }

    public void ClickedOnLockSymbol()
    {
        // The cost comes from the kicker's list at the selected index; with too few stars nothing
        // changes.
        if (totalStars >= kicker.peopleCosts[currentlySelectedPerson])
        {
            totalStars -= kicker.peopleCosts[currentlySelectedPerson];
            kicker.peopleOwned[currentlySelectedPerson] = true;
            PlayerPrefs.SetInt("ToteStars", totalStars);
            SaveAllPeopleOwnedData();
            SetupMainMenu(true, 0);
            totalStarsText.text = totalStars.ToString();
        }
    }

    public void SaveAllPeopleOwnedData()
    {
        for (int i = 0; i < kicker.peopleOwned.Length; i++)
        {
            if (kicker.peopleOwned[i])
            {
                // Ownership is stored as one int key per index, 1 for owned and 0 otherwise.
                PlayerPrefs.SetInt("Player" + i, 1);
            }
            else
            {
                PlayerPrefs.SetInt("Player" + i, 0);
            }
        }

        PlayerPrefs.Save();
    }

    public void SetAllPeopleOwnedData()
    {
        for (int i = 0; i < kicker.peopleOwned.Length; i++)
        {
            // A missing key reads as 0, so a character never saved counts as not owned.
            if (PlayerPrefs.GetInt("Player" + i, 0) == 0)
            {
                kicker.peopleOwned[i] = false;
            }
            else
            {
                kicker.peopleOwned[i] = true;
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (currentGameState == GameState.Menu)
        {
            bottleSpawner.enabled = false;
        }
        else
        {
            bottleSpawner.enabled = true;
        }

        // Toggles once per press, however long the key is held.
        if (Input.GetKeyDown(KeyCode.P))
        {
            // Toggles only the listener; audioOn, the icons and the saved Mute value stay as they
            // were.
            theMainListener.enabled = !theMainListener.enabled;
        }
    }

    public void SwitchAudio()
    {
        // Each call flips the state and saves it, so Mute holds 1 for sound on and 0 for sound
        // off.
        audioOn = !audioOn;

        theMainListener.enabled = audioOn;

        if (audioOn)
        {
            soundOnObject.SetActive(true);
            soundOffObject.SetActive(false);
        }
        else
        {
            soundOnObject.SetActive(false);
            soundOffObject.SetActive(true);
        }

        starSound.mute = !audioOn;
        secondSound.mute = !audioOn;
        thirdSound.mute = !audioOn;

        if (audioOn)
        {
            PlayerPrefs.SetInt("Mute", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Mute", 0);
        }

        PlayerPrefs.Save();
    }

    public void Swipeyyyyy()
    {
        if (currentGameState == GameState.Menu)
        {
            // SetupMainMenu shows the hand only when the character is owned or free, so a locked
            // character cannot start a round.
            if (handObject.activeSelf)
            {
                ingameUIAnimator.Play("InGameMenuStartAnim");
                currentGameState = GameState.Ingame;
                PlayerPrefs.SetInt("CurrentlySelected", currentlySelectedPerson);
                PlayerPrefs.Save();
                // Resetting pitch and score here makes the star pitch and the banked stars count
                // from this round only.
                currentPlayPitch = 0.9f;
                kicker.score = 0;
            }
        }
    }

    public void SetupMainMenu(bool isOwned = false, int _cost = 10)
    {
        // A cost of 0 counts as owned, so a character whose cost is 0 shows the hand even when not
        // owned; calling with no arguments shows the lock with cost 10.
        if (isOwned || _cost == 0)
        {
            lockObject.SetActive(false);
            handObject.SetActive(true);
            swipeTextObject.SetActive(true);
        }
        else
        {
            lockObject.SetActive(true);
            lockCost.text = _cost.ToString();
            handObject.SetActive(false);
            swipeTextObject.SetActive(false);
        }
    }

    public void SwitchState(GameState whichOne)
    {
        // A round that scored nothing leaves the state, the totals and the stored values
        // unchanged.
        if (kicker.score != 0)
        {
            SetupMainMenu(true);
            // The game-over animation and star burst run only on a change out of Ingame.
            if (currentGameState == GameState.Ingame && whichOne != currentGameState)
            {
                ingameUIAnimator.Play("InGameMenuGameoverAnim");
                StartCoroutine(WaitThenStars());
            }

            if (kicker.score > bestScoreEver)
            {
                bestScoreEver = kicker.score;
                PlayerPrefs.SetInt("BestScore", bestScoreEver);
            }
            // The whole round score is added to the star total, so each point earns one star to
            // spend on characters.
            totalStars += kicker.score;
            totalStarsText.text = totalStars.ToString();
            PlayerPrefs.SetInt("ToteStars", totalStars);
            bestEverScoreText.text = bestScoreEver.ToString();
            currentGameState = whichOne;

            PlayerPrefs.Save();
        }
    }

    public void PlayStarSound()
    {
        // The first call after a reset plays at 1.0; each call adds 0.1, and once the pitch is
        // above 2 it returns to 1.
        currentPlayPitch += 0.1f;
        
        if (currentPlayPitch > 2f)
        {
            currentPlayPitch = 1f;
        }

        starSound.pitch = currentPlayPitch;
        starSound.Play();
    }

    System.Collections.IEnumerator WaitThenStars()
    {
        yield return new WaitForSeconds(0.5f);
        coinBlastInnit.CreateNewBlast(spawnForStars.position, true);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Runs only on resume (pauseStatus false): it reconnects Tenjin and reports app activation
        // to Facebook, initialising the SDK first if needed.
        if (!pauseStatus)
        {
            Tenjin.getInstance("YOUR_TENJIN_API_KEY").Connect();
            if (Facebook.Unity.FB.IsInitialized)
            {
                Facebook.Unity.FB.ActivateApp();
            }
            else
            {
                Facebook.Unity.FB.Init(() =>
                {
                    Facebook.Unity.FB.ActivateApp();
                });
            }
        }
    }
}
