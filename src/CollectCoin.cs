using UnityEngine;

/// <summary>
/// A coin of a coin group: the player's touch adds it and hides it, and while the magnet is on a
/// nearby coin flies to the player.
/// </summary>
public class CollectCoin : MonoBehaviour
{
    public float magnetDistance;
    public float magnetSpeed;

    private PlayerController _pl;
    private Vector3 initialLocalPosition;

    private void Awake()
    {
        initialLocalPosition = transform.localPosition;
    }

    private void Start()
    {
        GameObject player = GameObject.FindWithTag("Player");
        _pl = player.GetComponent<PlayerController>();
        if (_pl == null)
        {
            Debug.LogError("No player found!");
        }
    }

    /// <summary>
    /// A coin pulled away by the magnet shows again in its place when its group is reused.
    /// </summary>
    private void OnEnable()
    {
        transform.localPosition = initialLocalPosition;
    }

    private void Update()
    {
        if (_pl.IsAssimilatePowerUp() && (_pl.transform.position - transform.position).magnitude < magnetDistance)
        {
            transform.position = Vector3.MoveTowards(transform.position, _pl.transform.position, magnetSpeed * Time.deltaTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            GameManager.instance.GotCoin();
            this.gameObject.SetActive(false);
        }
    }
}
