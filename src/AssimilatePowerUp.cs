using UnityEngine;

/// <summary>
/// The magnet pickup inside a coin group; the group shows it again when it is reused.
/// </summary>
public class AssimilatePowerUp : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            collision.GetComponent<PlayerController>().AssimilatePowerUpOn();
            this.gameObject.SetActive(false);
        }
    }
}
