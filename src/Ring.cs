/*
 * A pooled ring that the player must pass through, working together with a brotherRing partner.
 * Update ends the game if the player passes the ring's x without either ring having gotPoint set.
 * It also ends the game if the player physically hit the ring and then retreats 3 units behind it.
 * gotPoint is set from outside and triggers EndPoint once: EndPoint plays the particles, advances
 * the player's state, grows the ring and returns it to the pool after 0.3 seconds.
 * ResetDefaultRing clears these flags for reuse.
 */
using UnityEngine;

public class Ring : MonoBehaviour, ISpawnable
{
    private PlayerController _pl;
    private GameManager _gm;
    private SpawnManager _sm;
    /// <summary>
    /// Seconds for one leg of the back-and-forth motion in MovingRing.
    /// </summary>
    private float moveDuration = 2f;
    private float moveJourney;
    private Vector3 _initialScale;

    /* Ring State */
    public LineRenderer lineRenderer;
    public Colors currentColorState;
    public SpriteRenderer bottomSpriteRenderer;
    public SpriteRenderer topSpriteRenderer;

    /* Ring : ISpawnable */
    public int objectID;

    /* Ring State */
    private bool isHard;

    /* Ring Particle Effects */
    public GameObject[] particleEffects;

    /* Ring Point States */
    [HideInInspector]
    public bool gotPoint;
    [HideInInspector]
    public bool gotInWithDown;
    [HideInInspector]
    public bool touchedBad;
    [HideInInspector]
    public bool scaleRingBeforeDie;
    [HideInInspector]
    public bool muteCollisionRing;
    /// <summary>
    /// Makes sure EndPoint runs once per use even though gotPoint stays true over many frames;
    /// ResetDefaultRing clears it.
    /// </summary>
    private bool callEndPointOnce;

    /* Moving Ring State */
    [HideInInspector]
    public Vector2 startPoint;
    [HideInInspector]
    public Vector2 endPoint;
    [HideInInspector]
    public bool movesOnAxis;

    /* Backward Point States */
    public Ring brotherRing;
    /// <summary>
    /// Set by a physical collision with the player; from then on, moving more than 3 units back
    /// behind the ring ends the game.
    /// </summary>
    public bool playerTouchedCheckBackBound;

    [Header("Tutorial Arrows")]
    public GameObject upArrows;
    public GameObject downArrows;
    private bool jumpValueUpdated;

    void Awake()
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

        _gm = managers.GetComponent<GameManager>();

        if (_gm == null)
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

    void Update()
    {
        if (!GameManager.instance.isGameOver())
        {
            if (_pl.transform.position.x > transform.position.x + 1f)
            {
                // The check only looks at the strip from 1 to 2 units past the ring, and the game
                // ends only if neither this ring nor its brother scored.
                if (_pl.transform.position.x < transform.position.x + 2f
                    && !gotPoint && !brotherRing.gotPoint)
                {
                    // Both rings are cleared before GameOver, so neither carries point flags into
                    // its next use.
                    ResetDefaultRing(this);
                    ResetDefaultRing(brotherRing);
                    _gm.GameOver();
                }
            }

            if (playerTouchedCheckBackBound)
            {
                if (_pl.transform.position.x < transform.position.x - 3f)
                {
                    ResetDefaultRing(this);
                    ResetDefaultRing(brotherRing);
                    _gm.GameOver();
                }
            }

            if (gotPoint && !callEndPointOnce)
            {
                callEndPointOnce = true;
                EndPoint();
            }

            if (scaleRingBeforeDie)
            {
                // The ring grows by one unit per second on every axis until SetInitialScale
                // restores the scale captured in Awake.
                transform.localScale += Vector3.one * Time.deltaTime;
            }
        }
    }

    public void EndPoint()
    {
        // Update Point Particles
        for (int i = 0, n = particleEffects.Length; i < n; i++)
        {
            // All but the last effect always play; the last one plays only if the player never hit
            // the ring.
            if (i != n - 1)
            {
                particleEffects[i].SetActive(true);
                ParticleSystem ps = particleEffects[i].GetComponent<ParticleSystem>();
                if (!ps.isPlaying)
                {
                    ps.Play();
                }
            }
            else
            {
                if(!touchedBad)
                {
                    particleEffects[i].SetActive(true);
                    ParticleSystem ps = particleEffects[i].GetComponent<ParticleSystem>();
                    if (!ps.isPlaying)
                    {
                        ps.Play();
                    }
                }
            }
        }

        // Update Point Score
        _pl.ChangeState();

        scaleRingBeforeDie = true;

        // Change this object to the sucking layer
        gameObject.layer = 9;

        for (int i = 0, n = transform.childCount; i < n; i++)
        {
            transform.GetChild(i).gameObject.layer = 9;
        }

        // Call delayed
        StartCoroutine(_sm.EnqueueAfterTime(objectID, gameObject, 0.3f));
    }

    /// <summary>
    /// Nothing here calls this method; each call advances the ring by one frame's deltaTime. The
    /// ring ping-pongs between startPoint and endPoint over moveDuration per leg. On the call after
    /// a leg finishes, it swaps the points instead of moving, and the z position ends up at 0.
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
            Vector2 temp = startPoint;
            startPoint = endPoint;
            endPoint = temp;
        }
    }

    public void ChangeColorState(int state)
    {
        currentColorState = (Colors)state;
        bottomSpriteRenderer.material = Materials.instance.gameMaterials[state];
        topSpriteRenderer.material = Materials.instance.gameMaterials[state];
    }

    public bool IsCandidateToMove()
    {
        // Only rings whose centre is within 2 units of y = 0 qualify.
        return Mathf.Abs(transform.position.y) <= 2;
    }

    /// <summary>
    /// Does nothing when r is null. It clears every point and motion flag, hides both arrow sets
    /// and the line renderer. Scale and layer are not restored here.
    /// </summary>
    public static void ResetDefaultRing(Ring r)
    {
        if (r != null)
        {
            r.gotInWithDown = false;
            r.touchedBad = false;

            r.gotPoint = false;
            r.muteCollisionRing = false;
            r.callEndPointOnce = false;
            r.movesOnAxis = false;
            r.scaleRingBeforeDie = false;
            r.playerTouchedCheckBackBound = false;

            r.upArrows.SetActive(false);
            r.downArrows.SetActive(false);

            r.lineRenderer.enabled = false;
        }
    }

    public void ChangeRingSize(float width)
    {
        Vector3 scale = transform.localScale;
        scale.x = width;
        transform.localScale = scale;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // This is a solid collision, not a trigger, so it fires when the player hits the ring's
        // body instead of passing through; muteCollisionRing suppresses it.
        if (collision.collider.CompareTag("Player") && !muteCollisionRing)
        {
            // Cant play from other side!
            _pl.move = false;
            playerTouchedCheckBackBound = true;

            touchedBad = true;
            _gm.ResetCombo();
        }
    }

    public bool GetIsHard()
    {
        return isHard;
    }

    public void SetIsHard(bool state)
    {
        // isHard is only stored and returned by this class.
        isHard = state;
    }

    public void SetInitialScale()
    {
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
