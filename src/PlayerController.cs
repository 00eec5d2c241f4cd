/*
 * Drives the player: rightward translation, flaps, a short horizontal burst, vertical screen
 * wrapping, color changes, particle stages and two power-ups. Update reads input into flags, and
 * FixedUpdate turns them into physics changes on the next physics step. Each frame, Update also
 * clamps the Rigidbody2D velocities and animates the assimilate waves on unscaled time. Ring
 * triggers drive it through its public members: they set move, enteredVacuum and vacuumHeight, and
 * call ChangeState and the speed setters. The slow-motion methods change Time.timeScale and the
 * bloom profile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    [HideInInspector] public Rigidbody2D _rb;
    private SpawnManager _sm;
    private GameManager _gm;
    private CircleCollider2D _circleCollider2D;
    /// <summary>
    /// World position of the screen's bottom-left corner, set in Awake. It is static so that other
    /// components, such as PlanetBasic, can read it in their Start.
    /// </summary>
    public static Vector3 downPoint;

    Wings[] _wings;
    [HideInInspector] public bool move = true;
    [HideInInspector] float movementSpeed = 2.3f;
    public float jumpValue;
    public float forwardSpeed;

    public Colors currentColorState;
    public Material[] wingMaterials;
    public SpriteRenderer wing1;
    public SpriteRenderer wing2;
    public ParticleSystem smoke;
    public ParticleSystem sparks;
    public ParticleSystem fire;
    public ParticleSystem changeColor;
    [Header("For ColorInfo")]
    public ParticleSystem colorInfPs;

    bool burst = false;
    public float burstMagnitude;

    public bool enteredVacuum = false;
    public float vacuumHeight;

    public SpriteRenderer wave1;
    public SpriteRenderer wave2;
    public AudioClip audio_flap;
    private Animator _anim;

    bool didFlap = false;
    bool assimilatePowerUp = false;
    float assimilatePowerTimePassed = 0;

    [Header("PowerUps")]
    [HideInInspector] bool hasSlowMotion = false;
    public GameObject SlowMotionButton;
    public Text SlowMotionCounter;

    [Header("PostProcessing")]
    public PostProcessingProfile postProcessingProfiler;

    int activatedParticle = 0;
    bool pressSlowMotionOnce = false;

    void Awake()
    {
        downPoint = Camera.main.ScreenToWorldPoint(Vector3.zero);
        _rb = GetComponent<Rigidbody2D>();
        if (_rb == null)
        {
            Debug.LogError("Error: No Rigidbody Found!");
        }
        GameObject managers = GameObject.FindGameObjectWithTag("Managers");
        _gm = managers.GetComponent<GameManager>();
        if (_gm == null)
        {
            Debug.LogError("Error: No GameManager Found!");
        }
        _sm = managers.GetComponent<SpawnManager>();
        if (_sm == null)
        {
            Debug.LogError("Error: No SpawnManager Found!");
        }
        _anim = GetComponent<Animator>();
        if (_anim == null)
        {
            Debug.LogError("Error: No Animator Found!");
        }
        _circleCollider2D = GetComponent<CircleCollider2D>();
        if (_circleCollider2D == null)
        {
            Debug.LogError("Error: No CircleCollider2D Found!");
        }
        // At least two objects must be tagged Wings; only the first two are used.
        GameObject[] wings = GameObject.FindGameObjectsWithTag("Wings");
        if(wings.Length > 2)
        {
            Debug.LogError("More than 2 wings found!");
        }
        _wings = new Wings[2];
        _wings[0] = wings[0].GetComponent<Wings>();
        _wings[1] = wings[1].GetComponent<Wings>();
        if (_wings == null)
        {
            Debug.LogError("No wings component found!");
        }
        if (_wings[0] == null)
        {
            Debug.LogError("No wings 0 component found!");
        }
        if (_wings[1] == null)
        {
            Debug.LogError("No wings 1 component found!");
        }
        assimilatePowerTimePassed = 0;
    }
    // Start is called before the first frame update
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        if (!_gm.isGamePaused())
        {
            if (move)
            {
                // Forward travel comes from this translation, so the Rigidbody's x velocity is
                // zeroed and movementSpeed alone sets forward speed.
                transform.Translate(movementSpeed * Vector3.right * Time.deltaTime, Space.World);
                Vector2 velocity = _rb.velocity;
                velocity.x = 0;
                _rb.velocity = velocity;

                // Inside a slide ring the player is held at the ring's height with up to 0.1 of
                // jitter either way, and flaps are ignored below.
                if (enteredVacuum)
                {
                    velocity.y = 1f;
                    _rb.velocity = velocity;
                    Vector3 pos = transform.position;
                    pos.y = vacuumHeight + Random.Range(-0.1f, 0.1f);
                    transform.position = pos;
                }
            }
            
            // Input is only recorded here; the flap velocity and sound are applied in FixedUpdate.
            if ((Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space)))
            {
                if (!enteredVacuum)
                {
                    didFlap = true;
                    _wings[0].AnimateWings();
                    _wings[1].AnimateWings();
                }
            }
            // A starts a burst, which lifts the x clamp below and pushes right in FixedUpdate
            // until the first queued SetBurstFalse fires, 0.3 s after the burst's first physics
            // step.
            if (Input.GetKeyDown(KeyCode.A))
            {
                CancelInvoke("SetBurstFalse");
                burst = true;
            }
            Vector2 v = _rb.velocity;
            if (!burst)
            {
                // Without a burst, x speed stays within -1.5 to 2.4. The y speed is always kept
                // within ±10, and spin within ±140 degrees per second.
                v.x = Mathf.Clamp(v.x, -1.5f, 2.4f);
            }
            v.y = Mathf.Clamp(v.y, -10, 10);
            _rb.velocity = v;

            _rb.angularVelocity = Mathf.Clamp(_rb.angularVelocity, -140, 140);

            // Wraps vertically: going above -downPoint.y puts the player at downPoint.y, and going
            // below downPoint.y puts it at -downPoint.y.
            Vector3 pos1 = transform.position;
            if (pos1.y > -downPoint.y)
            {
                pos1.y = downPoint.y;
                transform.position = pos1;
            }
            else if (pos1.y < downPoint.y)
            {
                pos1.y = -downPoint.y;
                transform.position = pos1;
            }

            if (assimilatePowerUp)
            {
                //scales
                Vector3 wS = wave1.transform.localScale;
                // s = sin((t·1.5) mod π) rises from 0 to 1 and back to 0 every 2π/3 ≈ 2.09 s of
                // unscaled time. The wave therefore shrinks from scale 1.5 to 0 and fades out at
                // the peak, then grows back. At t = π/3 s, s = 1 and the scale is 0.
                wS.x = Mathf.Lerp(1.5f, 0, Mathf.Sin((assimilatePowerTimePassed * 1.5f) % Mathf.PI));
                wS.y = Mathf.Lerp(1.5f, 0, Mathf.Sin((assimilatePowerTimePassed * 1.5f) % Mathf.PI));
                wave1.transform.localScale = wS;

                //changes alpha
                Color c = wave1.color;
                c.a = Mathf.Lerp(1f, 0f, Mathf.Sin((assimilatePowerTimePassed * 1.5f) % Mathf.PI));
                wave1.color = c;

                // The second wave starts after π/8 ≈ 0.39 s and follows the same curve, shifted
                // π/8 in phase, but its alpha rises with s instead of fading.
                if (assimilatePowerTimePassed > Mathf.PI * 0.125f)
                {
                    wave2.enabled = true;
                    Vector3 wS2 = wave2.transform.localScale;
                    wS2.x = Mathf.Lerp(1.5f, 0, Mathf.Sin((assimilatePowerTimePassed * 1.5f - Mathf.PI * 0.125f) % Mathf.PI));
                    wS2.y = Mathf.Lerp(1.5f, 0, Mathf.Sin((assimilatePowerTimePassed * 1.5f - Mathf.PI * 0.125f) % Mathf.PI));
                    wave2.transform.localScale = wS2;

                    Color c2 = wave2.color;
                    c2.a = Mathf.Lerp(0f, 1.5f, Mathf.Sin((assimilatePowerTimePassed * 1.5f - Mathf.PI * 0.125f) % Mathf.PI));
                    wave2.color = c2;
                }

                assimilatePowerTimePassed += Time.unscaledDeltaTime;
                // The effect ends by itself after 3π ≈ 9.42 s of unscaled time, about four and a
                // half wave cycles.
                if(assimilatePowerTimePassed > 3 * Mathf.PI)
                {
                    AssimilatePowerUpOff();
                    assimilatePowerTimePassed = 0;
                }
            }
        }
        // This check sits outside the pause test, so once the game is over the player is pulled
        // down by a force of 3 every frame.
        if(_gm.isGameOver())
        {
            _rb.AddForce(Vector3.down * 3);
        }
    }
    private void FixedUpdate()
    {

        if (!_gm.isGamePaused())
        {
            if (didFlap)
            {
                move = true;
                // A flap replaces the vertical velocity with jumpValue instead of adding to it,
                // and keeps the horizontal part.
                _rb.velocity = new Vector2(_rb.velocity.x, jumpValue);
                if (!Music.instance.GetSoundMute())
                {
                    AudioSource.PlayClipAtPoint(audio_flap, transform.position);
                }
                didFlap = false;
            }

            if (burst)
            {
                _rb.AddForce(Vector3.right * burstMagnitude);
                // Invoke is queued on every physics step while burst is true; the first one clears
                // the flag, and a new burst cancels the ones left over.
                Invoke("SetBurstFalse", 0.3f);
            }
        }
    }
    public void AddToJumpValue(float val)
    {
        jumpValue += val;
    }
    public void IncrementMovementSpeed(float increment)
    {
        movementSpeed += increment;
    }
    public void SetMovementSpeed(float speed)
    {
        movementSpeed = speed;
    }
    public float GetMovementSpeed()
    {
        return movementSpeed;
    }
    void SetBurstFalse()
    {
        burst = false;
    }

    public void ChangeState()
    {
        // Integer Random.Range excludes its upper bound, so the result always differs from the
        // current state. State 0 picks from 1 to 3, state 3 picks from 0 to 2, and states 1 and 2
        // pick a side below or above.
        int newState = Random.Range(0, 4);
        int current = (int)currentColorState;
        if(current == 0)
        {
            newState = Random.Range(1, 4);
        }
        else if (current == 3)
        {
            newState = Random.Range(0, 3);
        }
        else
        {
            // Example for current 2: the lower pick is 0 or 1 and the upper is always 3. So 3
            // comes up half the time, and 0 or 1 a quarter each.
            float probabilityForLowerBound = Random.Range(0f, 1f);
            // For current 1 or 2, the lower pick lies in [0, current) and the upper in [current+1,
            // 4), with equal odds.
            int lowerBound = Random.Range(0, current);
            int upperBound = Random.Range(current + 1, 4);
            if (probabilityForLowerBound < 0.5f)
            {
                newState = lowerBound;
            }
            else
            {
                newState = upperBound;
            }
        }
        currentColorState = (Colors) newState;
        ChangeWingsColor();

        // The state index also indexes Materials.instance.gameMaterials. The color info, both
        // particle bursts and the upcoming obstacles are updated to match the wings.
        GameManager.instance.ChangeColorInfoMaterial((int)currentColorState);

        changeColor.startColor = Materials.instance.gameMaterials[(int)currentColorState].color;
        changeColor.Play();

        colorInfPs.startColor = Materials.instance.gameMaterials[(int)currentColorState].color;
        colorInfPs.Play();
        _sm.UpdateNextObstaclesState();
    }

    public void ChangeWingsColor()
    {
        int state = (int)currentColorState;

        // The state indexes wingMaterials, so it needs entries for states 0 to 3.
        var smokeCOL = smoke.colorOverLifetime;
        smokeCOL.color = wingMaterials[state].color;

        wing1.material = wingMaterials[state];
        wing2.material = wingMaterials[state];
    }

    public void ActivateParticles()
    {
        // Each call adds one stage: first smoke, then sparks and fire. Further calls do nothing
        // until DisableParticles resets the stage to 0.
        if(activatedParticle == 0)
        {
            smoke.gameObject.SetActive(true);
            activatedParticle = 1;
        }
        else if (activatedParticle == 1)
        {
            sparks.gameObject.SetActive(true);
            fire.gameObject.SetActive(true);
            activatedParticle = 2;
        }
    }
    public void DisableParticles()
    {
        smoke.gameObject.SetActive(false);
        sparks.gameObject.SetActive(false);
        fire.gameObject.SetActive(false);
        activatedParticle = 0;
    }
    public void AssimilatePowerUpOn()
    {
        // Resetting the timer means a pickup during the effect restarts the waves from scale 1.5.
        assimilatePowerTimePassed = 0;
        assimilatePowerUp = true;
        wave1.enabled = true;
        Music.instance.PlayMagnet(transform.position);
    }
    public void AssimilatePowerUpOff()
    {
        assimilatePowerUp = false;
        wave1.enabled = false;
        wave2.enabled = false;
    }
    public bool IsAssimilatePowerUp()
    {
        return assimilatePowerUp;
    }
    public bool GetSlowMotionPowerUpValue()
    {
        return hasSlowMotion;
    }
    public void SetSlowMotionPowerUpValue(bool value)
    {
        // Passing false clears the flag but leaves the button as it is; DisableSlowMotionPowerUp
        // is what hides it.
        if (value == true)
        {
            SlowMotionButton.SetActive(true);
        }
        hasSlowMotion = value;
    }
    public void EnableSlowMotionPowerUp()
    {
        // The guard keeps repeated presses during the effect from starting more countdowns;
        // DisableSlowMotionPowerUp clears it.
        if (!pressSlowMotionOnce)
        {
            // Game time runs at 0.7, while the countdown uses unscaled time, so the effect lasts 5
            // real seconds.
            Time.timeScale = 0.7f;
            Music.instance.PlaySlowMotion(transform.position);
            StartCoroutine(CountDownSlowMotionPowerUp(5f));

            var bloom = postProcessingProfiler.bloom.settings;
            bloom.bloom.intensity = 10f;

            postProcessingProfiler.bloom.settings = bloom;

            pressSlowMotionOnce = true;
        }

    }

    public void DisableSlowMotionPowerUp()
    {
        hasSlowMotion = false;
        pressSlowMotionOnce = false;
        SlowMotionButton.SetActive(false);
        SlowMotionCounter.text = "5";
        Time.timeScale = 1f;

        var bloom = postProcessingProfiler.bloom.settings;
        bloom.bloom.intensity = 1f;

        postProcessingProfiler.bloom.settings = bloom;
    }
    public IEnumerator CountDownSlowMotionPowerUp(float time)
    {
        float currentTime = 0;
        while (currentTime < time)
        {
            currentTime += Time.unscaledDeltaTime;
            // Shows 5 minus the whole seconds elapsed; for example, 2.3 s elapsed shows 3.
            SlowMotionCounter.text = (5 - (int)currentTime).ToString();
            yield return null;
        }
        DisableSlowMotionPowerUp();
    }
}
