/*
 * Scores a ring passed through its triggers in order. The trigger tagged DownTrigger is the down
 * trigger and the other is the up trigger, and both share the parent Ring's flags. Entering the up
 * trigger before the ring has scored sets gotInWithDown, and entering the down trigger without
 * that flag ends the game. Leaving the down trigger with the flag set either ends the game on a
 * color mismatch, or awards the point, adds a combo point if touchedBad is unset, and sets the
 * player's move flag.
 */
using UnityEngine;

public class UpDownTrigger : MonoBehaviour
{
    private GameManager _gm;
    private PlayerController _pl;
    private Ring r;
    private bool downTrigger = false;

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
        _gm = managers.GetComponent<GameManager>();
        if (_gm == null)
        {
            Debug.LogError("No GameManager found!");
        }
        if(gameObject.tag == "DownTrigger")
        {
            downTrigger = true;
        }

        r = GetComponentInParent<Ring>(); 
        if (r == null)
        {
            Debug.LogError("No Ring found!");
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!_gm.isGameOver())
        {
            r = GetComponentInParent<Ring>();
            if (r == null)
            {
                Debug.LogError("No Ring found!");
            }
            if (collision.CompareTag("Player"))
            {
                if (!downTrigger && !r.gotPoint)
                {
                    r.gotInWithDown = true;
                }
                if (downTrigger && !r.gotInWithDown)
                {
                    // Both this ring and its brotherRing are reset before the game ends.
                    Ring.ResetDefaultRing(r);
                    Ring.ResetDefaultRing(r.brotherRing);
                    _gm.GameOver();
                }
            }
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!_gm.isGameOver())
        {
            if (collision.CompareTag("Player") && downTrigger && !r.gotPoint && r.gotInWithDown)
            {
                if (r.currentColorState != _pl.currentColorState)
                {
                    Ring.ResetDefaultRing(r);
                    Ring.ResetDefaultRing(r.brotherRing);
                    _gm.GameOver();

                    return;
                }
                else
                {
                    // gotPoint stops later exits from scoring again and keeps the up trigger from
                    // setting gotInWithDown.
                    r.gotPoint = true;
                    if (!r.touchedBad)
                    {
                        _gm.ComboPoint();
                    }
                    _gm.UpdateScore();
                    _pl.move = true;
                }
            }
        }
    }
}
