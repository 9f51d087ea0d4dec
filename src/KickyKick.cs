/*
 * Drives the player's kick. A swipe or the Space key plays the spin and kick animations and opens
 * a short hit window in which any bottle inside the height band is locked and scored. It also
 * holds the character roster, with fixed costs and ownership flags that GameController saves and
 * reloads. Changing character tells GameController which one is selected, so the menu shows a lock
 * or the swipe hand.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class KickyKick : MonoBehaviour
{
    [SerializeField]
    private Animator mainBody;

    [SerializeField]
    private float speed = 1.5f;

    [SerializeField]
    private Animator actualKicker;
    [SerializeField]
    private BottleSpawnerScript bottleSpawnerInnit;
    [SerializeField]
    private float minimumHeight, maximumHeight;
    [SerializeField]
    private Text scoreText;

    [SerializeField]
    public GameObject[] allPeople;

    [SerializeField]
    private AudioSource swipeSoundSource;

    public int[] peopleCosts;

    public bool[] peopleOwned = new bool[14];

    private int currentPerson;

    public int score;

    private bool isInHitRange;

    private bool isKicking;

    private bool hitSomethingDuringKick;

    // Use this for initialization
    void Start()
    {
        peopleOwned = new bool[14];
        peopleOwned[0] = true;

        // Costs are fixed in code at 14 entries and looked up with the same index as allPeople,
        // with character 0 free.
        peopleCosts = new int[14];
        peopleCosts[0] = 0;
        peopleCosts[1] = 5;
        peopleCosts[2] = 15;
        peopleCosts[3] = 30;
        peopleCosts[4] = 50;
        peopleCosts[5] = 75;
        peopleCosts[6] = 100;
        peopleCosts[7] = 140;
        peopleCosts[8] = 200;
        peopleCosts[9] = 260;
        peopleCosts[10] = 340;
        peopleCosts[11] = 440;
        peopleCosts[12] = 600;
        peopleCosts[13] = 850;

        // Start has just replaced peopleOwned, so saved ownership is loaded again into the new
        // array.
        GameController.Instance.SetAllPeopleOwnedData();
    }

    public void ChangePersonInt(int whichPerson)
    {
        // Unlike Changer, this only swaps the visible model and leaves GameController's selection
        // and menu untouched.
        currentPerson = whichPerson;

        for (int i = 0; i < allPeople.Length; i++)
        {
            allPeople[i].SetActive(false);
        }

        allPeople[currentPerson].SetActive(true);
    }

    public void ChangePerson()
    {
        currentPerson++;
        // Wraps past the last character to the first; ChangePersonLeft wraps the other way.
        if (currentPerson >= allPeople.Length)
        {
            currentPerson = 0;
        }

        Changer();
    }

    public void ChangePersonLeft()
    {
        currentPerson--;
        if (currentPerson < 0)
        {
            currentPerson = allPeople.Length - 1;
        }

        Changer();
    }

    public void Changer()
    {
        for (int i = 0; i < allPeople.Length; i++)
        {
            allPeople[i].SetActive(false);
        }

        allPeople[currentPerson].SetActive(true);
        GameController.Instance.currentlySelectedPerson = currentPerson;
        // Shows the swipe hand or the lock with this character's cost.
        GameController.Instance.SetupMainMenu(peopleOwned[currentPerson], peopleCosts[currentPerson]);
    }

    public void SwipedLeft()
    {
        isKicking = true;
        mainBody.speed = speed;
        mainBody.Play("ExtraSpinAnim");

        actualKicker.speed = speed;
        actualKicker.enabled = true;
        actualKicker.Play("back_kick");

        // Outside a round the flag starts true, so only an in-game kick begins without a hit.
        if (GameController.Instance.currentGameState == GameController.GameState.Ingame)
        {
            hitSomethingDuringKick = false;
        }
        else
        {
            hitSomethingDuringKick = true;
        }

        StartCoroutine(WaitThenAllowKick());
    }

    private void Update()
    {
        if (Input.GetKey(KeyCode.Space))
        {
            // Space starts a kick only when none is running; other callers of SwipedLeft get no
            // such check.
            if (!isKicking)
            {
                SwipedLeft();
            }
        }

        if (isInHitRange)
        {
            for (int i = 0; i < bottleSpawnerInnit.allCurrentBottles.Count; i++)
            {
                if (bottleSpawnerInnit.allCurrentBottles[i] != null)
                {
                    // Both bounds are strict, and the check repeats every frame of the window; a
                    // bottle scores only when LockPos returns true.
                    if (bottleSpawnerInnit.allCurrentBottles[i].transform.position.y > minimumHeight && bottleSpawnerInnit.allCurrentBottles[i].transform.position.y < maximumHeight)
                    {
                        bottleSpawnerInnit.allCurrentBottles[i].GetComponent<BottleItself>().theLid.Play("BottleSpinAnim");
                        if (bottleSpawnerInnit.allCurrentBottles[i].GetComponent<BottleItself>().LockPos())
                        {
                            score++;
                            GameController.Instance.PlayStarSound();
                            hitSomethingDuringKick = true;

                            Handheld.Vibrate();
                        }
                    }
                }
            }
        }

        scoreText.text = score.ToString();
    }

    IEnumerator WaitThenAllowKick()
    {
        // Kick timing: 0.25 s out of range, a 0.19 s hit window, 0.06 s more, then isKicking
        // clears 0.5 s after the kick began.
        isInHitRange = false;
        yield return new WaitForSeconds(0.25f);
        isInHitRange = true;
        yield return new WaitForSeconds(0.19f);
        isInHitRange = false;
        yield return new WaitForSeconds(0.06f);
        isKicking = false;
        isInHitRange = false;
    }

    public void PlaySwipeSound()
    {
        swipeSoundSource.Play();
    }
}
