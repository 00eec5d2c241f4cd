/*
 * A pooled colour line that the player passes through, and that can optionally bob up and down.
 * Start caches the player, the managers and the collider, and computes vertical limits that keep
 * the whole collider inside the band from PlayerController.downPoint.y to its mirror.
 * MakeMovingLine starts the motion, and Update then moves the line between the limits. When the
 * player leaves the trigger, DelayCall awards a point, advances the player's state and returns the
 * line to the pool.
 */
using UnityEngine;

public class ColorLine : MonoBehaviour, ISpawnable
{
    public int objectID;

    private PlayerController _pl;
    private GameManager _gm;
    private SpawnManager _sm;
    BoxCollider2D _boxCollider2D;
    private Vector3 _initialScale;

    /* Color State */
    public Colors currentColorState;

    /* Color Material */
    public SpriteRenderer spriteRenderer;

    /* Moving Line State */
    private bool _moving;
    /// <summary>
    /// Lerp state for the vertical motion: the line moves from _startPoint to _targetPoint as
    /// _journey grows from 0 to _duration seconds.
    /// </summary>
    private float _startPoint;
    private float _targetPoint;
    private float _journey;
    private float _duration;
    private float _minPoint;
    private float _maxPoint;
    
    private bool reviveBugHelper;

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

        _sm = managers.GetComponent<SpawnManager>();

        if (_sm == null)
        {
            Debug.LogError("No SpawnManager found!");
        }

        _boxCollider2D = GetComponent<BoxCollider2D>();

        if (_boxCollider2D == null)
        {
            Debug.LogError("No BoxCollider2D found!");
        }

        _initialScale = transform.localScale;

        // Worked example: with downPoint.y at -4 and a collider 1 unit tall, _minPoint is -3.5 and
        // _maxPoint is 3.5, so the line never crosses the band's edges.
        _minPoint = PlayerController.downPoint.y + _boxCollider2D.bounds.size.y / 2f;
        _maxPoint = -PlayerController.downPoint.y - _boxCollider2D.bounds.size.y / 2f;
    }

    void Update()
    {
        if (_moving)
        {
            // Reaching either limit recomputes the limits from the collider's current size and
            // starts a full 5-second sweep back the other way.
            if (transform.position.y >= _maxPoint)
            {
                _minPoint = PlayerController.downPoint.y + _boxCollider2D.bounds.size.y / 2f;
                _maxPoint = -PlayerController.downPoint.y - _boxCollider2D.bounds.size.y / 2f;

                _startPoint = _maxPoint;
                _targetPoint = _minPoint;
                _journey = 0f;
                _duration = 5f;
            }
            if (transform.position.y <= _minPoint)
            {
                _minPoint = PlayerController.downPoint.y + _boxCollider2D.bounds.size.y / 2f;
                _maxPoint = -PlayerController.downPoint.y - _boxCollider2D.bounds.size.y / 2f;

                _startPoint = _minPoint;
                _targetPoint = _maxPoint;
                _journey = 0f;
                _duration = 5f;
            }

            // Once _journey reaches _duration the position stops changing until the next limit
            // check restarts a sweep.
            if (_journey < _duration)
            {
                _journey += Time.deltaTime;

                float percent = Mathf.Clamp01(_journey / _duration);
                Vector3 pos = transform.position;
                pos.y = Mathf.Lerp(_startPoint, _targetPoint, percent);
                transform.position = pos;
            }
        }
    }

    public void ChangeColorState(int state)
    {
        spriteRenderer.material = Materials.instance.gameMaterials[state];
    }

    public void MakeMovingLine()
    {
        // The collider is fetched again here because this method can run before Start has cached
        // it.
        _boxCollider2D = GetComponent<BoxCollider2D>();

        if (_boxCollider2D == null)
        {
            Debug.LogError("No BoxCollider2D found!");
        }

        _minPoint = PlayerController.downPoint.y + _boxCollider2D.bounds.size.y / 2f;
        _maxPoint = -PlayerController.downPoint.y - _boxCollider2D.bounds.size.y / 2f;

        _targetPoint = _maxPoint;
        _startPoint = Random.Range(_minPoint, _maxPoint);
        // The duration scales with the distance left, so the speed matches a full 5-second sweep.
        // For example, with limits -3.5 and 3.5 and a start at 0, the duration is 3.5 / 7 * 5 =
        // 2.5 seconds.
        _duration = (Mathf.Abs(_startPoint - _maxPoint) / Mathf.Abs(_minPoint - _maxPoint)) * 5f;
        _journey = 0f;
        _moving = true;
    }

    public void ChangeLineSize(float height)
    {
        Vector3 scale = transform.localScale;
        scale.y = height;
        transform.localScale = scale;
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // The delay is five times the current frame's deltaTime, so its length depends on the
            // frame rate at the moment of exit.
            Invoke("DelayCall", Time.deltaTime * 5f);
        }
    }

    /// <summary>
    /// Scores, advances the player's state and returns this line to the pool, in that order.
    /// </summary>
    void DelayCall()
    {
        _gm.UpdateScore();
        _pl.ChangeState();
        _sm.EnqueueObj(objectID, gameObject);
    }

    public void SetInitialScale()
    {
        // Unlike the other pooled objects shown, this one also resets its position to the origin.
        transform.position = Vector3.zero;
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
