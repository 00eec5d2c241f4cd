/*
 * Ends the game when the player physically collides with this object, unless the game is already
 * over.
 */
using UnityEngine;

public class CollisionBlackLine : MonoBehaviour {

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!GameManager.instance.isGameOver() && collision.collider.CompareTag("Player"))
        {
            GameManager.instance.GameOver();
        }
    }
}
