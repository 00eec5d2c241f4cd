/*
 * Collects a five-coin pickup when the player enters its trigger while the game is running: it
 * plays the particle effect, adds 5 coins and deactivates the object a quarter second later.
 */
using UnityEngine;

public class FiveCoinCollectStatic : MonoBehaviour
{
    public ParticleSystem ps;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!GameManager.instance.isGameOver() && collision.CompareTag("Player"))
        {
            if (!ps.isPlaying)
            {
                ps.Play();
            }

            GameManager.instance.GotCoin(5);

            // The object stays active for 0.25 seconds after the particle system starts.
            Invoke("DisableCoinObject", 0.25f);
        }
    }

    void DisableCoinObject()
    {
        gameObject.SetActive(false);
    }
}
