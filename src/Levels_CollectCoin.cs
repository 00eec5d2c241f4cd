/*
 * Reports a coin to Levels_GameManager when the player enters its trigger, then deactivates itself
 * so it counts once.
 */
using UnityEngine;

public class Levels_CollectCoin : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            Levels_GameManager.instance.GotCoin();
            this.gameObject.SetActive(false);
        }
    }
}
