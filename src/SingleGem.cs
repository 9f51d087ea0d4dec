using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One gem button: shows its type's sprite; its click passes the gem to GemSpawner.TapThisButton.
/// </summary>
public class SingleGem : MonoBehaviour
{
    [SerializeField] private Image gemImage;

    public int myInt;

    public void SetupGem(Sprite whichSprite, int whichInt)
    {
        gemImage.sprite = whichSprite;
        myInt = whichInt;
    }
}
