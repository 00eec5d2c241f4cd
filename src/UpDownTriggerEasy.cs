/*
 * Scores a ring when the player leaves its trigger on the other side of the ring's middle line. On
 * entry it stores that line, y = a·x + b, through the ring's position along its rotation, and
 * which side the entering collider is on. On exit, a player who crossed over either ends the game
 * on a color mismatch or takes the point as UpDownTrigger does, and also sets muteCollisionRing.
 */
using UnityEngine;

public class UpDownTriggerEasy : MonoBehaviour
{
    private GameManager _gm;
    private PlayerController _pl;
    private Ring r;
    private float initialSign;

    float a;
    float b;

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

        r = GetComponentInParent<Ring>();
        if (r == null)
        {
            Debug.LogError("No Ring found!");
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Vector3 playerPos = collision.gameObject.transform.position;

        float angle = r.transform.rotation.eulerAngles.z;

        // a is tan(angle), the line's slope, and b makes the line pass through the ring's centre.
        // At angle 0 the line is y = ring y.
        a = Mathf.Sin(Mathf.Deg2Rad * angle) / Mathf.Cos(Mathf.Deg2Rad * angle);
        b = r.transform.position.y - a * r.transform.position.x;

        initialSign = Mathf.Sign(playerPos.y - (a * playerPos.x + b)); //calculates on which side of the middle line the point is 

    }

    //calculates on which side of the middle line the point is 
    private bool CheckOutPosition(Vector3 p)
    {
        // Example: ring at (0,0), angle 0. Entering at y = 0.5 gives +1 and exiting at y = -0.3
        // gives -1, so the product is negative and the player crossed. Exiting back at y = 0.2
        // returns false.
        return Mathf.Sign(p.y - (a * p.x + b)) * initialSign < 0;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!_gm.isGameOver())
        {
            if (collision.CompareTag("Player") && !r.gotPoint && CheckOutPosition(collision.transform.position))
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
                    r.gotPoint = true;
                    if (!r.touchedBad)
                    {
                        _gm.ComboPoint();
                    }
                    _gm.UpdateScore();
                    _pl.move = true;
                    r.muteCollisionRing = true;
                }
            }
        }
    }


}
