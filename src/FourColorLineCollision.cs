/*
 * Enforces colour matching for one segment of a FourColorLine. Entering the trigger with a
 * different colour ends the game. Leaving it while the colours still match scores a point,
 * advances the player's state and returns the whole parent line to the pool.
 */
using UnityEngine;

public class FourColorLineCollision : MonoBehaviour
{
    private PlayerController _pl;
    private SpawnManager _sm;

    public Colors currentColorState;

    void Start()
    {
        GameObject player = GameObject.FindWithTag("Player");
        _pl = player.GetComponent<PlayerController>();

        if (_pl == null)
        {
            Debug.LogError("No player found!");
        }

        GameObject managers = GameObject.FindWithTag("Managers");
        _sm = managers.GetComponent<SpawnManager>();

        if (_sm == null)
        {
            Debug.LogError("No SpawnManager found!");
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Colours are compared again on exit, so the reward depends on the player's colour at the
        // moment it leaves.
        if (!GameManager.instance.isGameOver() && collision.CompareTag("Player") && _pl.currentColorState == currentColorState)
        {
            GameManager.instance.UpdateScore();
            _pl.ChangeState();

            FourColorLine fcl = transform.parent.GetComponent<FourColorLine>();
            if(fcl == null)
            {
                Debug.Log("No FourColorLine found");
            }

            // The parent bar is enqueued, so all of its segments leave the field together.
            _sm.EnqueueObj(fcl.objectID, fcl.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!GameManager.instance.isGameOver() && collision.CompareTag("Player") && _pl.currentColorState != currentColorState)
        {
            GameManager.instance.GameOver();
        }
    }

    public void ChangeState(int state)
    {
        currentColorState = (Colors)state;
    }
}
