/*
 * Runs a timed gem-matching game in which the player must tap a gem of the type that appears most
 * often on the board. RespawnGems gives each gem a random type, and WorkOutWhichIntIsTheIntToBe
 * picks the target. TapThisButton adds 2 seconds and redeals on a right tap, or takes 1 second on
 * a wrong one. Every second right tap adds one more type until all sprites are in play, and the
 * game-over screen shows once the timer drops below zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemSpawner : MonoBehaviour {

    [SerializeField] private Sprite[] allTypesOfImage;
    [SerializeField] private SingleGem[] allGems;

    private int[] allInts;

    private float secondsLeft = 10f;

    private bool eachDifficultyTwice;

    [SerializeField] private Text timerText;

    private int intToBe = 999;

    private int currentDifficultyModifier = -5;
    [SerializeField] private GameObject gameOverScreen;

    // Use this for initialization
    void Start () {
        secondsLeft = 10f;
        eachDifficultyTwice = false;
        // Starts with two types in play; 5 sprites gives a modifier of -3, so only types 0 and 1.
        currentDifficultyModifier = (allTypesOfImage.Length - 2) * -1;
        RespawnGems();
	}
	
	private void RespawnGems()
    {
        allInts = new int[allGems.Length];
        for (int i = 0; i < allGems.Length; i++)
        {
            // The int overload of Random.Range excludes its upper bound, so types run from 0 to
            // sprite count plus modifier minus one.
            int _int = Random.Range(0, allTypesOfImage.Length + currentDifficultyModifier);
            allGems[i].SetupGem(allTypesOfImage[_int], _int);
            allInts[i] = _int;
        }

        intToBe = WorkOutWhichIntIsTheIntToBe();
        Debug.Log("The One to Beat: " + intToBe);
    }

    /// <summary>
    /// Counts each type, then picks the most common one; the first of equal counts wins.
    /// </summary>
    private int WorkOutWhichIntIsTheIntToBe()
    {
        // Sized with the same modifier as the deal, so every dealt type has a slot.
        int[] _allPossibilities = new int[allTypesOfImage.Length + currentDifficultyModifier];
        for (int i = 0; i < allInts.Length; i++)
        {
            _allPossibilities[allInts[i]] ++;
        }

        int _bestInt = 0;
        for (int i = 0; i < _allPossibilities.Length; i++)
        {
            if (_allPossibilities[i] > _allPossibilities[_bestInt])
            {
                _bestInt = i;
            }
        }

        for (int i = 0; i < _allPossibilities.Length; i++)
        {
            Debug.Log("Int " + i + " has " + _allPossibilities[i]);
        }

        return _bestInt;

    }

    public void TapThisButton(SingleGem whichOneEh)
    {
        if (whichOneEh.myInt == intToBe)
        {
            Debug.Log("WINNING");

            if (eachDifficultyTwice)
            {
                eachDifficultyTwice = !eachDifficultyTwice;
                // Only every second win adds a type: the flag alternates on each win, and the
                // modifier rises on the win that finds it true.
                currentDifficultyModifier++;
            }
            else
            {
                eachDifficultyTwice = !eachDifficultyTwice;
            }

            secondsLeft += 2;
            // Capped at 0 so the range never exceeds the sprite count.
            if (currentDifficultyModifier > 0)
            {
                currentDifficultyModifier = 0;
            }
            RespawnGems();
        }
        else
        {
            Debug.Log("LOSING");
            secondsLeft -= 1f;
        }
    }


	// Update is called once per frame
	void Update () {
        secondsLeft -= Time.deltaTime;
        timerText.text = secondsLeft.ToString("0.0");

        if (secondsLeft < 0)
        {
            gameOverScreen.SetActive(true);
        }
    }

    public void PressRestart()
    {
        // Restart reuses Start: resets time, modifier and the every-second-win flag.
        Start();
        gameOverScreen.SetActive(false);
    }
}
