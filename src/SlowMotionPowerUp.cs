using UnityEngine;

/// <summary>
/// Pooled pickup that FourCircle places: the player's touch gives the slow-motion power-up; it goes
/// back to Pooling when taken or passed.
/// </summary>
public class SlowMotionPowerUp : MonoBehaviour
{
    public float passedDistance;

    private PlayerController _pl;

    private void Start()
    {
        GameObject player = GameObject.FindWithTag("Player");
        _pl = player.GetComponent<PlayerController>();
        if (_pl == null)
        {
            Debug.LogError("No player found!");
        }
    }

    private void Update()
    {
        if (_pl.transform.position.x > transform.position.x + passedDistance)
        {
            StorePowerUp();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            _pl.SetSlowMotionPowerUpValue(true);
            StorePowerUp();
        }
    }

    void StorePowerUp()
    {
        gameObject.SetActive(false);
        Pooling.instance.StoreElement(PowerUpPool.slowMotionPowerUp, gameObject);
    }
}
