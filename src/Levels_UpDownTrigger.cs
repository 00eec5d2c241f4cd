/*
 * Scores a ring pass using a pair of trigger children: the one tagged "DownTrigger" and the other
 * one. Entering the other trigger first marks the parent Levels_Ring as correctly entered;
 * entering DownTrigger without that ends the game. Leaving DownTrigger after a correct entry
 * checks the colour and the combo rule, then either scores or ends the game. Each failure sets the
 * revive point to the ring and resets the ring.
 */
using UnityEngine;

public class Levels_UpDownTrigger : MonoBehaviour
{
    private Levels_GameManager _gmLevels;
    private LevelsPlayer _plLevels;
    private Levels_Ring r;
    private bool downTrigger, gotACombo;

    // Use this for initialization
    void Start()
    {
        GameObject g = GameObject.FindWithTag("Player");
        _plLevels = g.GetComponent<LevelsPlayer>();
        if (_plLevels == null)
        {
            Debug.LogError("No player found!");
        }

        g = GameObject.FindWithTag("Managers");
        _gmLevels = g.GetComponent<Levels_GameManager>();
        if (_gmLevels == null)
        {
            Debug.LogError("No GameManager found!");
        }

        // Only the object's tag decides which of the two roles this instance plays.
        if (tag == "DownTrigger")
        {
            downTrigger = true;
        }

        r = GetComponentInParent<Levels_Ring>();
        if (r == null)
        {
            Debug.LogError("No Ring found!");
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        r = GetComponentInParent<Levels_Ring>();
        if (r == null)
        {
            Debug.LogError("No Ring found!");
        }

        if (collision.CompareTag("Player"))
        {
            // Once the ring has given its point, later entries no longer change gotInWithDown.
            if (!downTrigger && !r.gotPoint)
            {
                r.gotInWithDown = true;
            }
            if (downTrigger && !r.gotInWithDown)
            {
                _gmLevels.SetRevivePoistionTransform(r.transform);
                r.ResetRing();
                _gmLevels.GameOver();
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && downTrigger && !r.gotPoint && r.gotInWithDown)
        {
            if (r.currentColorState != _plLevels.currentColorState)
            {
                _gmLevels.SetRevivePoistionTransform(r.transform);
                r.ResetRing();
                _gmLevels.GameOver();
            }
            else
            {
                r.gotPoint = true;
                // A combo point is given only if the ring reports no bad touch.
                if (!r.touchedBad)
                {
                    _gmLevels.ComboPoint();
                    gotACombo = true;
                }
                // When Levels_ColorManager requires a combo and this pass earned none, the combo
                // is reset and the game ends even though the colour matched.
                if (Levels_ColorManager.instance.IsComboNeeded() && !gotACombo)
                {
                    _gmLevels.SetRevivePoistionTransform(r.transform);
                    r.ResetRing();
                    _plLevels.move = true;
                    _gmLevels.ResetCombo();
                    _gmLevels.GameOver();
                }
                else
                {
                    _gmLevels.UpdateScore();
                    _plLevels.move = true;
                }
            }
        }
    }
}
