/*
 * Keeps the camera at a fixed horizontal distance from the player and pinned to y = 0, and adds
 * random jitter on top while a shake is active. Shake turns the jitter on and schedules StopShake
 * to turn it off after lengthShake seconds.
 */
using System;
using UnityEngine;

public class Levels_CameraFollow : MonoBehaviour
{
    private LevelsPlayer _plLevels;

    #region Offset

    public float offsetX;

    #endregion

    #region Camera Screen Shake

    public bool shaking;
    public float shakeAmt;
    public float lengthShake;

    #endregion

    public float smoothTime = 10000f;

    private void Start()
    {
        GameObject plg = GameObject.FindWithTag("Player");
        _plLevels = plg.GetComponent<LevelsPlayer>();
        if (_plLevels == null)
        {
            Debug.Log("No player found!");
        }

        // The offset is captured once, from the starting positions in the scene. For example, a
        // camera at x = 3 and a player at x = -2 give an offset of 5.
        offsetX = transform.position.x - _plLevels.transform.position.x;
    }

    private void LateUpdate()
    {
        Vector3 tempPos = transform.position;
        tempPos.x = _plLevels.transform.position.x + offsetX;
        // Resetting y, and x, every frame means the previous frame's shake offset never
        // accumulates.
        tempPos.y = 0;
        transform.position = tempPos;

        #region Camera shake

        if (shaking && shakeAmt > 0)
        {
            Vector3 newPosCam = transform.position;

            // Random.value in [0, 1] maps onto [-shakeAmt, shakeAmt]. For example, 0.25 with
            // shakeAmt 0.2 gives -0.1.
            float quakeAmtX = UnityEngine.Random.value * shakeAmt * 2 - shakeAmt;
            float quakeAmtY = UnityEngine.Random.value * shakeAmt * 2 - shakeAmt;
            newPosCam.x += quakeAmtX;
            newPosCam.y += quakeAmtY;

            transform.position = newPosCam;
        }

        #endregion
    }

    #region Camera shake

    public void Shake()
    {
        // Invoke looks StopShake up by its name string. A second Shake does not cancel the earlier
        // scheduled stop.
        Invoke("StopShake", lengthShake);
        shaking = true;
    }

    public void StopShake()
    {
        shaking = false;
    }

    #endregion
}
