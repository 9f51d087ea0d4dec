using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drops a bottle at the spawn point every interval while enabled, which GameController allows
/// only during a round.
/// </summary>
public class BottleSpawnerScript : MonoBehaviour
{
    [SerializeField]
    private GameObject bottlePrefab;
    [SerializeField]
    private Transform spawnPoint;
    [SerializeField]
    private float spawnInterval = 1.5f;

    public List<GameObject> allCurrentBottles = new List<GameObject>();

    private float timeToNextBottle;

    private void Update()
    {
        timeToNextBottle -= Time.deltaTime;

        if (timeToNextBottle <= 0)
        {
            allCurrentBottles.Add(Instantiate(bottlePrefab, spawnPoint));
            timeToNextBottle = spawnInterval;
        }
    }
}
