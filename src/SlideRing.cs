/*
 * A pooled sliding ring with two halves, each with its own sprites and line renderer, all tinted
 * by ChangeColorState. Until playerEnteredVacuum is set from outside, the game ends as soon as the
 * player gets within 3 units to the left of the ring. SetInitialScale prepares a reused instance:
 * it restores its scale, turns its coins back on and moves it to a random height.
 */
using UnityEngine;

public class SlideRing : MonoBehaviour, ISpawnable
{
    private PlayerController _pl;
    private SpawnManager _sm;
    private Vector3 _initialScale;

    public Colors currentColorState;

    public LineRenderer lineRenderer1;
    public LineRenderer lineRenderer2;

    public SpriteRenderer bottomSpriteRenderer1;
    public SpriteRenderer topSpriteRenderer1;
    public SpriteRenderer bottomSpriteRenderer2;
    public SpriteRenderer topSpriteRenderer2;

    [Header("Particle Systems")]
    public ParticleSystem dashMotionPS;
    public ParticleSystem endRingPS;

    [Header("Coins")]
    public GameObject[] coins;
    
    public int objectID;

    [HideInInspector]
    public bool playerEnteredVacuum;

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

        _initialScale = transform.localScale;
    }

    void Update()
    {
        // Once playerEnteredVacuum is true the check stops for good, because nothing in this class
        // sets it back to false.
        if (!GameManager.instance.isGameOver() && !playerEnteredVacuum)
        {
            if (_pl.transform.position.x > transform.position.x - 3f)
            {
                GameManager.instance.GameOver();
            }
        }
    }

    public void ChangeColorState(int state)
    {
        currentColorState = (Colors)state;
        // The same game material goes on all four sprites and both line renderers, so both halves
        // always show one colour.
        bottomSpriteRenderer1.material = Materials.instance.gameMaterials[state];
        topSpriteRenderer1.material = Materials.instance.gameMaterials[state];
        bottomSpriteRenderer2.material = Materials.instance.gameMaterials[state];
        topSpriteRenderer2.material = Materials.instance.gameMaterials[state];
        lineRenderer1.material = Materials.instance.gameMaterials[state];
        lineRenderer2.material = Materials.instance.gameMaterials[state];
    }

    public void SetActiveCoins()
    {
        // Coins collected during the previous use are reactivated.
        for (int i = 0; i < coins.Length; i++)
        {
            coins[i].SetActive(true);
        }
    }

    public void SetInitialScale()
    {
        transform.localScale = _initialScale;
        transform.rotation = Quaternion.identity;
        SetActiveCoins();

        // Randomize Y axis
        Vector3 pos = transform.position;
        // The float overload of Random.Range is inclusive at both ends, so the height falls
        // anywhere from -2 to 2.
        pos.y = Random.Range(-2f, 2f);
        transform.position = pos;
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
