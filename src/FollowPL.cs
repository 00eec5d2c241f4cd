/*
 * Finds the object tagged Player at start, then copies that player's position onto this object
 * every frame.
 */
using UnityEngine;

public class FollowPL : MonoBehaviour
{

    private PlayerController _pl;

    void Start() {
        var player = GameObject.FindWithTag("Player");
        _pl = player.GetComponent<PlayerController>();
        if (_pl == null) {
            Debug.LogError("No player found!");
        }
    }

    void Update()
    {
        transform.position = _pl.transform.position;
    }
}
