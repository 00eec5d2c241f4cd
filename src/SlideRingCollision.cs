/*
 * Handles the player entering the start and end triggers of a slide ring. A color mismatch with
 * the ring ends the game. A matching start ring pins the player to the ring's height and adds 8 to
 * its movement speed. A matching end ring restores the saved speed, scores, changes the player's
 * color, and returns the ring to SpawnManager after 0.3 s while shrinking it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlideRingCollision : MonoBehaviour
{
    private PlayerController _pl;
    private SpawnManager _sm;
    /// <summary>
    /// Static, so the speed saved by a start-ring instance is the one an end-ring instance
    /// restores.
    /// </summary>
    static float oldMovementSpeed = 0f;
    private bool doubleEnter = false;
    public SlideRing sr;
    public bool startRing;

    // Start is called before the first frame update
    void Start()
    {
        GameObject player = GameObject.FindWithTag("Player");
        _pl = player.GetComponent<PlayerController>();
        if (_pl == null)
        {
            Debug.LogError("No player found!");
        }
        GameObject managers = GameObject.FindWithTag("Managers");
        _sm = managers.GetComponent<SpawnManager>();
        if (_sm == null)
        {
            Debug.LogError("No SpawnManager found!");
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!GameManager.instance.isGameOver() && collision.CompareTag("Player"))
        {
            if (_pl.currentColorState != sr.currentColorState)
            {
                GameManager.instance.GameOver();
            }
            else
            {
                if (startRing)
                {
                    if(!doubleEnter)
                    {
                        _pl.vacuumHeight = sr.transform.position.y;
                        _pl.enteredVacuum = true;
                        oldMovementSpeed = _pl.GetMovementSpeed();
                        // For example, a movement speed of 3.5 becomes 11.5 until the end ring
                        // sets it back to 3.5.
                        _pl.SetMovementSpeed(oldMovementSpeed + 8f);
                        Camera.main.GetComponent<CameraFollow>().Shake();
                        sr.playerEnteredVacuum = true;
                        if (!sr.dashMotionPS.isPlaying)
                        {
                            sr.dashMotionPS.Play();
                        }
                        Music.instance.PlayVacuum(transform.position);
                        // This trigger moves to layer 9; CallWithDelay later puts the ring's
                        // children 4 and 5 back on layer 0 before pooling it.
                        gameObject.layer = 9;
                    }
                    else
                    {
                        if (!sr.endRingPS.isPlaying)
                        {
                            sr.endRingPS.Play();
                        }
                        _pl.SetMovementSpeed(oldMovementSpeed);
                        _pl.enteredVacuum = false;
                        GameManager.instance.UpdateScore();
                        _pl.ChangeState();
                        StartCoroutine(CallWithDelay(sr.gameObject, sr.objectID, 0.3f));
                        gameObject.layer = 9;
                    }
                }
                else
                {
                    if (!sr.endRingPS.isPlaying)
                    {
                        sr.endRingPS.Play();
                    }
                    // These are the same end-ring steps as the branch above. The score update
                    // comes before ChangeState, which also updates the upcoming obstacles' state.
                    _pl.SetMovementSpeed(oldMovementSpeed);
                    _pl.enteredVacuum = false;
                    GameManager.instance.UpdateScore();
                    _pl.ChangeState();
                    StartCoroutine(CallWithDelay(sr.gameObject, sr.objectID, 0.3f));
                    gameObject.layer = 9;
                }
            }
        }
    }
    IEnumerator CallWithDelay(GameObject go, int id, float delayTime)
    {
        // The shrink runs 0.01 s shorter than the delay, so it finishes before the ring is handed
        // back to SpawnManager under its objectID.
        StartCoroutine(ScaleAnimation(delayTime - 0.01f));
        yield return new WaitForSeconds(delayTime);
        go.transform.GetChild(4).gameObject.layer = 0;
        go.transform.GetChild(5).gameObject.layer = 0;
        sr.dashMotionPS.Stop();
        _sm.EnqueueObj(id, go);
        sr.playerEnteredVacuum = false;
    }
    IEnumerator ScaleAnimation(float time)
    {
        float currentTime = 0;
        while (currentTime < time)
        {
            currentTime += Time.deltaTime;
            Vector3 ls = sr.transform.localScale;
            // The scale drops 0.03 per frame, so the total depends on frame rate: at 60 fps, about
            // 18 frames take roughly 0.54 off each axis.
            ls.x -= 0.03f;
            ls.y -= 0.03f;
            sr.transform.localScale = ls;
            yield return null;
        }
    }
}
