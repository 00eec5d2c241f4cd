/*
 * Singleton access point for power-up pools. In Awake it adds one Pool to its own GameObject and
 * preloads it with five slow-motion power-ups.
 */
using UnityEngine;

public class Pooling : MonoBehaviour
{
    public static Pooling instance;

    [Header("PowerUp's Pooling")]
    Pool slowMotionPowerUp_Pool;
    public GameObject slowMotionPowerUp_Prefab;

    private void Awake()
    {
        if (instance)
        {
            Destroy(this);
        }
        else
        {
            instance = this;
        }

        slowMotionPowerUp_Pool = gameObject.AddComponent<Pool>();
        slowMotionPowerUp_Pool.SetUpPool(slowMotionPowerUp_Prefab, 5);
    }

    public GameObject GetElement(PowerUpPool p)
    {
        // Any other PowerUpPool value gets null here, and StoreElement ignores it.
        if(p == PowerUpPool.slowMotionPowerUp)
        {
            return slowMotionPowerUp_Pool.Dequeue();
        }
        return null;
    }
    public void StoreElement(PowerUpPool p, GameObject obj)
    {
        if (p == PowerUpPool.slowMotionPowerUp)
        {
            slowMotionPowerUp_Pool.Enqueue(obj);
        }
    }
}
