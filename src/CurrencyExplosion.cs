using UnityEngine;

/// <summary>
/// The star burst after a round: a set number of stars at one spot, with its sound if asked.
/// </summary>
public class CurrencyExplosion : MonoBehaviour
{
    [SerializeField]
    private GameObject starPrefab;
    [SerializeField]
    private int starCount = 5;
    [SerializeField]
    private AudioSource blastSound;

    public void CreateNewBlast(Vector3 position, bool playSound)
    {
        for (int i = 0; i < starCount; i++)
        {
            GameObject _star = Instantiate(starPrefab, transform);
            _star.transform.position = position;
        }

        if (playSound)
        {
            blastSound.Play();
        }
    }
}
