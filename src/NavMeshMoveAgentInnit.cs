using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class NavMeshMoveAgentInnit : MonoBehaviour
{
    private NavMeshAgent agent;
    public Transform goal;
    private bool startCalled;
    private bool gotToDestination;

    [SerializeField]
    private ClickerController clickerController;
    [SerializeField]
    private Animator charAnimator;

    private void Start()
    {
        if (charAnimator == null)
        {
            charAnimator = gameObject.GetComponent<Animator>();
        }
        // Also got here, so a goal set in the inspector is followed before any SetNextMove.
        agent = GetComponent<NavMeshAgent>();
    }

    /// <summary>
    /// Stops the agent, sets the new goal, then restarts it; arrival checks wait 0.5 s so a goal
    /// near the current spot is not reached instantly.
    /// </summary>
    public void SetNextMove(Transform whereToBud)
    {
        Debug.Log("Next move hit 1");
        agent = GetComponent<NavMeshAgent>();
        agent.isStopped = true;
        goal = whereToBud;
        agent.destination = whereToBud.position;
        startCalled = false;
        // Stops the earlier move's timer, so startCalled waits 0.5 s from this call.
        StopAllCoroutines();
        StartCoroutine(StartCalledWaiting());
        if (charAnimator != null)
        {
            charAnimator.speed = 1f;
            charAnimator.Play("Run");
        }
        agent.isStopped = false;
        gotToDestination = false;
        Debug.Log("Next move hit 2");
    }

    IEnumerator StartCalledWaiting()
    {
        yield return new WaitForSeconds(0.5f);
        startCalled = true;
        Debug.Log("Next move hit 3");
    }


    // Update is called once per frame
    private void Update()
    {
        if (startCalled)
        {
            if (!agent.enabled)
            {
                Debug.Log("Agent not enabled...");
            }
            // Counts as arrived within 3 units of the goal.
            if (Vector3.Distance(transform.position, goal.position) < 3f)
            {
                if (!gotToDestination)
                {
                    agent.isStopped = true;
                    if (charAnimator != null)
                    {
                        charAnimator.Play("Idle");
                    }
                    gotToDestination = true;
                }
            }

            // Arrival is handled once: the agent faces the goal and asks the controller for the
            // next waypoint; checks wait for the next SetNextMove.
            if (gotToDestination)
            {
                transform.rotation = Quaternion.LookRotation(goal.position - transform.position);
                gotToDestination = false;
                startCalled = false;
                 if (clickerController != null)
                {
                    clickerController.MoveNextWaypoint();
                }
            }
        }

        if (goal != null)
        {
            // Refreshed each frame so a moving goal, such as a soldier being chased, is followed.
            agent.destination = goal.position;
        }
    }
}
