/*
 * Each LateUpdate, after the player has moved that frame, puts the camera at the player's x plus
 * the offset measured once in Start, and always at y = 0. While shaking, it adds a random jitter
 * on both axes, until the StopShake call that Shake schedules lengthShake seconds later. The
 * jitter never builds up, because each frame starts again from the followed position.
 */
using UnityEngine;

/// <summary>
/// Keeps the camera at a fixed horizontal distance from the player, pinned to y = 0, with a random
/// jitter while it shakes.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    private PlayerController _pl;

    public float offsetX;

    public bool shaking;
    public float shakeAmt;
    public float lengthShake;

    private void Start()
    {
        GameObject plg = GameObject.FindWithTag("Player");
        _pl = plg.GetComponent<PlayerController>();
        if (_pl == null)
        {
            Debug.LogError("No player found!");
        }

        offsetX = transform.position.x - _pl.transform.position.x;
    }

    private void LateUpdate()
    {
        Vector3 tempPos = transform.position;
        tempPos.x = _pl.transform.position.x + offsetX;
        tempPos.y = 0;
        transform.position = tempPos;

        if (shaking && shakeAmt > 0)
        {
            Vector3 newPosCam = transform.position;
            // Random.value in [0, 1] maps to [-shakeAmt, shakeAmt]; for example, shakeAmt 0.2 and
            // a value of 0.75 give +0.1.
            newPosCam.x += Random.value * shakeAmt * 2 - shakeAmt;
            newPosCam.y += Random.value * shakeAmt * 2 - shakeAmt;
            transform.position = newPosCam;
        }
    }

    public void Shake()
    {
        Invoke("StopShake", lengthShake);
        shaking = true;
    }

    public void StopShake()
    {
        shaking = false;
    }
}
