/*
 * Drives the player in level mode. While the game manager is not paused, it slides the body right
 * at a fixed speed, turns taps or Space into a flap applied on the next physics step, clamps
 * velocities, and wraps the body from one vertical screen edge to the other. ChangeState picks a
 * new colour different from the current one and updates the wings, smoke, colour-change burst, the
 * manager's colour info and Levels_ColorManager. ActivateParticles and DisableParticles step
 * damage effects up and back down.
 */
using UnityEngine;

public class LevelsPlayer : MonoBehaviour
{
    [HideInInspector]
    public Rigidbody2D _rb;
    private Levels_GameManager _gmLevels;
    private CircleCollider2D _circleCollider2D;
    /// <summary>
    /// Static, so every script reads the same world position of the screen's bottom-left corner,
    /// taken from the main camera in Awake.
    /// </summary>
    public static Vector3 downPoint;
    private Wings[] _wings;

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

    /// <summary>
    /// While this is true, FixedUpdate pushes the body right and Update stops clamping horizontal
    /// speed; SetBurstFalse clears it.
    /// </summary>
    private bool burst;

    public float burstMagnitude;

    public AudioClip audio_flap;

    [HideInInspector]
    private const float movementSpeed = 2.5f;

    [HideInInspector]
    public bool move = true;

    private Animator _anim;
    private bool didFlap;

    /// <summary>
    /// Particle stage: 0 is none, 1 is smoke, 2 is smoke with sparks and fire.
    /// </summary>
    private int activatedParticle;

    void Awake()
    {
        downPoint = Camera.main.ScreenToWorldPoint(Vector3.zero);

        _rb = GetComponent<Rigidbody2D>();

        if (_rb == null)
            Debug.LogError("Error: No Rigidbody Found!");

        var managers = GameObject.FindGameObjectWithTag("Managers");
        _gmLevels = managers.GetComponent<Levels_GameManager>();

        if (_gmLevels == null)
            Debug.LogError("Error: No GameManager Found!");

        _anim = GetComponent<Animator>();

        if (_anim == null)
            Debug.LogError("Error: No Animator Found!");

        _circleCollider2D = GetComponent<CircleCollider2D>();

        if (_circleCollider2D == null)
            Debug.LogError("Error: No CircleCollider2D Found!");

        // Uses the first two objects tagged "Wings", in whatever order the search returns them.
        var wings = GameObject.FindGameObjectsWithTag("Wings");

        if (wings.Length > 2)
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
    }

    private void Start()
    {
        Levels_ColorManager.instance.AdjustNextElementColor((int)currentColorState);
    }

    void Update()
    {
        if (!_gmLevels.isGamePaused())
        {
            if (move)
            {
                // Horizontal motion comes from the transform at 2.5 units per second; zeroing the
                // body's x velocity keeps physics from adding to it.
                transform.Translate(movementSpeed * Vector3.right * Time.deltaTime);
                Vector2 velocity = _rb.velocity;
                velocity.x = 0;
                _rb.velocity = velocity;
            }

            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
            {
                // Input is read every frame but the jump is applied in FixedUpdate, so this flag
                // carries a press across to the next physics step.
                didFlap = true;
                _wings[0].AnimateWings();
                _wings[1].AnimateWings();
            }

            Vector2 velocity1 = _rb.velocity;

            // Limits: x stays between -1.5 and 2.4 unless bursting, y between -10 and 10, and spin
            // between -130 and 130 degrees per second.
            if (!burst)
                velocity1.x = Mathf.Clamp(velocity1.x, -1.5f, 2.4f);
            velocity1.y = Mathf.Clamp(velocity1.y, -10f, 10f);
            _rb.velocity = velocity1;

            _rb.angularVelocity = Mathf.Clamp(_rb.angularVelocity, -130f, 130f);

            Vector3 position = transform.position;

            // -downPoint.y mirrors the bottom edge across y = 0. Passing above it moves the player
            // to the bottom edge, and falling below the bottom moves it to the top.
            if (position.y > -downPoint.y)
            {
                position.y = downPoint.y;
                transform.position = position;
            }
            else
            if (position.y < downPoint.y)
            {
                position.y = -downPoint.y;
                transform.position = position;
            }
        }

        // Runs even while paused, pulling the body down with a force of 3 every frame after game
        // over.
        if (_gmLevels.isGameOver())
        {
            _rb.AddForce(Vector3.down * 3f);
        }
    }

    void FixedUpdate()
    {
        if (!_gmLevels.isGamePaused())
        {
            if (didFlap)
            {
                move = true;
                // The jump replaces the vertical velocity instead of adding to it, so every flap
                // gives the same upward speed jumpValue, however fast the player was falling.
                _rb.velocity = new Vector2(_rb.velocity.x, jumpValue);

                if(!Music.instance.GetSoundMute())
                    AudioSource.PlayClipAtPoint(audio_flap, transform.position);
                
                didFlap = false;
            }

            if (burst)
            {
                _rb.AddForce(Vector3.right * burstMagnitude);
                // This is scheduled on every physics step while burst holds; the first of these
                // calls clears burst about 0.3 s after the push began.
                Invoke("SetBurstFalse", 0.3f);
            }
        }
    }

    public void AddToJumpValue(float val)
    {
        jumpValue += val;
        
    }

    void SetBurstFalse()
    {
        burst = false;
    }

    public void ChangeState()
    {
        // Picks a colour from 0 to 3 that always differs from the current one.
        int newState = Random.Range(0, 4);

        // Random.Range with ints excludes its upper bound, so state 0 draws from 1 to 3 and state
        // 3 draws from 0 to 2.
        switch ((int)currentColorState)
        {
            case 0:
                newState = Random.Range(1, 4);
                break;
            case 3:
                newState = Random.Range(0, 3);
                break;
            default:
                float probabilityForLowerBound = Random.Range(0f, 1f);
                // For state 1 this gives lowerBound = 0 or upperBound = 2 or 3, each side with a
                // 50% chance.
                int lowerBound = Random.Range(0, (int)currentColorState);
                // For state 2, lowerBound is 0 or 1 and upperBound is always 3, so 3 comes up half
                // the time.
                int upperBound = Random.Range((int)currentColorState + 1, 4);
                if (probabilityForLowerBound < 0.5f)
                    newState = lowerBound;
                else
                    newState = upperBound;
                break;
                
        }

        currentColorState = (Colors)newState;
        ChangeWingsColor();
        Levels_GameManager.instance.ChangeColorInfoMaterial((int)currentColorState);

        // gameMaterials is indexed by the same colour number, so the burst takes the new colour's
        // tint.
        changeColor.startColor = Materials.instance.gameMaterials[(int)currentColorState].color;
        changeColor.Play();

        Levels_ColorManager.instance.AdjustNextElementColor(newState);
    }

    public void ChangeWingsColor()
    {
        int col = (int)currentColorState;

        ParticleSystem.ColorOverLifetimeModule smokeColorOverLifetime = smoke.colorOverLifetime;
        smokeColorOverLifetime.color = wingMaterials[col].color;

        wing1.material = wingMaterials[col];
        wing2.material = wingMaterials[col];
    }

    public void ActivateParticles()
    {
        // Each call moves up one stage; calls at stage 2 change nothing until DisableParticles
        // resets the stage to 0.
        if (activatedParticle == 0)
        {
            smoke.gameObject.SetActive(true);
            activatedParticle = 1;
        }
        else
        if (activatedParticle == 1)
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
}
