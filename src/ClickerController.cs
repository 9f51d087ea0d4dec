/*
 * Runs a click-driven squad game on a countdown. Soldiers walk a looping waypoint route, and
 * clicking an enemy sends every active soldier to it. The scene at build index 0 loads when time
 * runs out. Each agent calls MoveNextWaypoint on arrival, which advances the shared waypoint index
 * and spawns one chasing enemy per active soldier.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ClickerController : Singleton<ClickerController> {

    [SerializeField] private Text timerText;
    [SerializeField] private NavMeshMoveAgentInnit[] allSoldiers;
    [SerializeField] private Transform[] allWaypoints;
    [SerializeField] private GameObject enemyToSpawn;
    private int currentWaypoint;
    private bool wasPreviouslyPressed;
    private float secondsLeft = 200000;

    protected ClickerController()
    {
    }

    // Use this for initialization
    void Start () {
        // Index 1, not 0, so soldier 0 heads for the second waypoint first; only soldier 0 is sent
        // here.
        currentWaypoint = 1;
        allSoldiers[0].SetNextMove(allWaypoints[currentWaypoint]);
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButton(0) && !wasPreviouslyPressed)
        {
            RaycastHit _hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _hit))
            {
                if (_hit.transform.gameObject.tag == "Enemy")
                {
                    ClickEnemy(_hit.transform);
                }
            }
        }
        // Stored after the check, so a held button fires one raycast per press rather than one per
        // frame.
        wasPreviouslyPressed = Input.GetMouseButton(0);

        secondsLeft -= Time.deltaTime;
        timerText.text = secondsLeft.ToString("0.0");

        if (secondsLeft <= 0)
        {
            SceneManager.LoadScene(0);
        }
    }

    public void MoveNextWaypoint()
    {
        currentWaypoint++;
        // Wraps to 0; with 4 waypoints the index goes 1, 2, 3, 0, 1.
        if (currentWaypoint >= allWaypoints.Length)
        {
            currentWaypoint = 0;
        }

        for (int i = 0; i < allSoldiers.Length; i++)
        {
            if (allSoldiers[i].gameObject.activeSelf)
            {
                allSoldiers[i].SetNextMove(allWaypoints[currentWaypoint]);
                // The enemy is parented to the waypoint's transform and told to chase the soldier
                // it was spawned for.
                GameObject _obj = Instantiate(enemyToSpawn, allWaypoints[currentWaypoint]);
                _obj.GetComponent<NavMeshMoveAgentInnit>().SetNextMove(allSoldiers[i].transform);
            }
        }
    }

    public void ClickEnemy(Transform whichEnemy)
    {
        for (int i = 0; i < allSoldiers.Length; i++)
        {
            if (allSoldiers[i].gameObject.activeSelf)
            {
                allSoldiers[i].SetNextMove(whichEnemy);
            }
        }
    }
}
