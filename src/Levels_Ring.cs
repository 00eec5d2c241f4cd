/*
 * A scoring ring. It watches the player's x to end the run if the player passes without a point,
 * and it can slide back and forth between two points. Once gotPoint is set, it plays its effects,
 * tells the player to change state, and grows. It then moves to layer 9 and is destroyed 0.2 s
 * later, together with its brother. Brother rings share one outcome: the pair ends the game only
 * when neither scored. A solid collision with the player stops the player, marks touchedBad, and
 * resets the combo.
 */
using UnityEngine;

public class Levels_Ring : MonoBehaviour
{
    private LevelsPlayer _plLevels;
    private Levels_GameManager _gmLevels;

    private Vector3 _initialScale;

    /// <summary>
    /// Elapsed time within the current leg of the back-and-forth movement.
    /// </summary>
    private float moveJourney;
    public LineRenderer lineRenderer;

    public Colors currentColorState;

    public SpriteRenderer bottomSpriteRenderer;
    public SpriteRenderer topSpriteRenderer;

    public GameObject[] particleEffects;

    [HideInInspector]
    public bool gotPoint;

    [HideInInspector]
    public bool gotInWithDown;

    [HideInInspector]
    public bool touchedBad;

    [HideInInspector]
    public bool scaleRingBeforeDie;

    [HideInInspector]
    public bool muteRing;

    [HideInInspector]
    public Vector2 startPoint;

    [HideInInspector]
    public Vector2 endPoint;

    [HideInInspector]
    public bool movesOnAxis;

    public Levels_Ring brotherRing;
    private float moveDuration = 2f;

    private bool jumpValueUpdated;

    void Awake()
    {
        GameObject plg = GameObject.FindWithTag("Player"); 
        _plLevels = plg.GetComponent<LevelsPlayer>();
        if (_plLevels == null)
        {
            Debug.LogError("No player found!");
        }

        GameObject gmg = GameObject.FindWithTag("Managers");
        _gmLevels = gmg.GetComponent<Levels_GameManager>();
        if (_gmLevels == null)
        {
            Debug.LogError("No GameManager found!");
        }

        lineRenderer = GetComponent<LineRenderer>();
        if (lineRenderer == null)
        {
            Debug.LogError("No LineRenderer found!");
        }

        _initialScale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        // The miss check applies only while the player is between 1 and 2 units past the ring's
        // center. GameOver's own guard absorbs the repeated calls made on each frame in that
        // window.
        if(_plLevels.transform.position.x > transform.position.x + 1f)
        {
            if(_plLevels.transform.position.x < transform.position.x + 2f)
            {
                if (brotherRing != null)
                {
                    if (!gotPoint && !brotherRing.gotPoint)
                    {
                        touchedBad = false;
                        _gmLevels.SetRevivePoistionTransform(transform);
                        _gmLevels.GameOver();
                    }
                }
                else
                {
                    if (!gotPoint)
                    {
                        touchedBad = false;
                        _gmLevels.SetRevivePoistionTransform(transform);
                        _gmLevels.GameOver();
                    }
                }

            }
        }

        if (movesOnAxis)
        {
            MovingRing();
        }

        
        // muteRing acts as a latch, so EndPoint runs once per gotPoint.
        if (gotPoint && !muteRing)
        {
            muteRing = true;
            EndPoint();
        }

        if (scaleRingBeforeDie)
        {
            // Grows by 1 unit of scale per second on every axis, in scaled time.
            transform.localScale += Vector3.one * Time.deltaTime;
        }
    }



    public void EndPoint()
    {
        // Every effect but the last always plays; the last plays only if the player did not hit
        // the ring. For example, with three effects and touchedBad set, only the first two play.
        int len = particleEffects.Length;
        for (int i = 0; i < len; i++)
        {
            if (i != len - 1)
            {
                particleEffects[i].SetActive(true);
                ParticleSystem p = particleEffects[i].GetComponent<ParticleSystem>();
                if (!p.isPlaying)
                {
                    p.Play();
                }
            }
            else
            {
                if (!touchedBad)
                {
                    particleEffects[i].SetActive(true);
                    ParticleSystem p = particleEffects[i].GetComponent<ParticleSystem>();
                    if (!p.isPlaying)
                    {
                        p.Play();
                    }
                }
            }
        }

        print("Changing State");
        _plLevels.ChangeState();
        scaleRingBeforeDie = true;

        // Only the ring and its direct children change layer; deeper descendants keep theirs.
        gameObject.layer = 9;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.layer = 9;
        }

        // The 0.2 s Invoke delay is in scaled time.
        Invoke("DestroyRing", 0.2f);
    }

    public void DestroyRing()
    {
        if (brotherRing != null)
        {
            Destroy(brotherRing.gameObject);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Moves back and forth between the two points, each leg lasting moveDuration (2 s); at 1 s the
    /// ring is at the midpoint. At the end of a leg it swaps the points and restarts, and that
    /// frame does not move the ring.
    /// </summary>
    public void MovingRing()
    {
        if (moveJourney < moveDuration)
        {
            moveJourney += Time.deltaTime;
            float percent = Mathf.Clamp01(moveJourney / moveDuration);
            transform.position = Vector2.Lerp(startPoint, endPoint, percent);
        }
        else
        {
            moveJourney = 0f;
            Vector2 aux = startPoint;
            startPoint = endPoint;
            endPoint = aux;
        }
    }


    public void ChangeColorState(int state)
    {
        // state must be a valid index into Materials.instance.gameMaterials; it is also cast to
        // Colors.
        currentColorState = (Colors)state;

        bottomSpriteRenderer.material = Materials.instance.gameMaterials[state];
        topSpriteRenderer.material = Materials.instance.gameMaterials[state];
    }


    public bool IsCandidateToMove()
    {
        // Only rings within 2 units of y = 0, inclusive, qualify.
        return Mathf.Abs(transform.position.y) <= 2f;
    }



    public void ResetRing()
    {
        // Clears the flags only; scale, layer and moveJourney keep their current values.
        gotInWithDown = false;
        touchedBad = false;
        gotPoint = false;
        muteRing = false;
        movesOnAxis = false;
        scaleRingBeforeDie = false;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // This is a solid collision, unlike the trigger contacts used by coins and the finish
        // line.
        if (collision.collider.CompareTag("Player"))
        {
            _plLevels.move = false;
            touchedBad = true;
            _gmLevels.ResetCombo();
        }
    }

}
