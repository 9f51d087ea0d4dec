using UnityEngine;

/// <summary>
/// Falls until a kick locks it; one that falls past the floor unlocked is a miss and ends the round.
/// </summary>
public class BottleItself : MonoBehaviour
{
    public Animator theLid;

    [SerializeField]
    private float fallSpeed = 2f;
    [SerializeField]
    private float floorHeight;

    private bool isLocked;

    private void Update()
    {
        if (isLocked)
        {
            return;
        }

        transform.position -= new Vector3(0, fallSpeed * Time.deltaTime, 0);

        if (transform.position.y < floorHeight)
        {
            if (GameController.Instance.currentGameState == GameController.GameState.Ingame)
            {
                GameController.Instance.SwitchState(GameController.GameState.Menu);
            }

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Locks the bottle where it is; true only the first time, so each bottle scores once.
    /// </summary>
    public bool LockPos()
    {
        if (isLocked)
        {
            return false;
        }

        isLocked = true;
        return true;
    }
}
