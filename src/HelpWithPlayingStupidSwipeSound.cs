/*
 * Forwards a call to the kicker so its swipe sound plays.
 */
using UnityEngine;

public class HelpWithPlayingStupidSwipeSound : MonoBehaviour {

    [SerializeField]
    private KickyKick kicker;
	
    public void PlayKickSound()
    {
        kicker.PlaySwipeSound();
    }
}
