/*
 * A pooled group of coins that hands itself back to SpawnManager once the player has moved 7 units
 * past it. SetInitialScale prepares it for reuse by reactivating every child and restoring the
 * scale captured in Awake.
 */
using UnityEngine;

public class CoinGroup : MonoBehaviour, ISpawnable
{
    public int objectID;

    private PlayerController _pl;
    private Vector3 _initialScale;

    void Awake()
    {
        _initialScale = transform.localScale;

        GameObject player = GameObject.FindWithTag("Player");
        _pl = player.GetComponent<PlayerController>();

        if (_pl == null)
        {
            Debug.LogError("No player found!");
        }
    }

    void Update()
    {
        // This test is repeated every frame, so EnqueueObj is called again on each frame for as
        // long as the object stays active behind the player.
        if (_pl.transform.position.x > transform.position.x + 7f)
        {
            SpawnManager.instance.EnqueueObj(objectID, gameObject);
        }
    }

    public void SetInitialScale()
    {
        // Renable all the children
        for (int i = 0, n = transform.childCount; i < n; i++)
        {
            Transform child = transform.GetChild(i);
            child.gameObject.SetActive(true);
        }

        // Reset hierarchy object scale
        transform.localScale = _initialScale;
        transform.rotation = Quaternion.identity;
    }

    public int GetObjectID()
    {
        return objectID;
    }

    public void SetObjectID(int id)
    {
        objectID = id;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
