/*
 * Attaches to one element of a FourCircle. When the player enters the trigger while the game is
 * running, a colour mismatch ends the game. A match scores a point, advances the player's state
 * and plays the element's particle effect. It then switches this element to layer 9 and returns
 * the parent circle to the pool 0.3 seconds later.
 */
using System.Collections;
using UnityEngine;

public class FourCircleCollision : MonoBehaviour
{
    private PlayerController _pl;
    private SpawnManager _sm;

    public Colors currentColorState;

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

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!GameManager.instance.isGameOver() && collision.CompareTag("Player"))
        {
            if (_pl.currentColorState != currentColorState)
            {
                GameManager.instance.GameOver();
            }
            else
            {
                GameManager.instance.UpdateScore();
                _pl.ChangeState();

                // The first child is expected to hold the ParticleSystem, and it is activated
                // before playing.
                Transform child = transform.GetChild(0);
                child.gameObject.SetActive(true);
                ParticleSystem ps = child.GetComponent<ParticleSystem>();
                if (!ps.isPlaying)
                {
                    ps.Play();
                }

                FourCircle fc = transform.parent.GetComponent<FourCircle>();
                if (fc == null)
                {
                    Debug.Log("No FourColorLine found");
                }

                // The whole parent circle is returned to the pool, not just this element.
                StartCoroutine(CallWithDelay(fc.gameObject, fc.GetObjectID(), 0.3f));
            }
        }
    }

    public void ChangeState(int state)
    {
        // The int is the same index that FourCircle used to pick the element's material.
        currentColorState = (Colors)state;
    }

    private IEnumerator CallWithDelay(GameObject go, int id, float delayTime)
    {
        // Change this game object layer to sucking
        gameObject.layer = 9;

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.layer = 9;
        }
        yield return new WaitForSeconds(delayTime);
        _sm.EnqueueObj(id, go);
    }
}
