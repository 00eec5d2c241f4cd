using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps pooled obstacles placed ahead of the player, coloured from the player's colour, and takes
/// them back into their pools; a prefab's index is the object id of its instances.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    public static SpawnManager instance;

    [Header("Obstacles")]
    public GameObject[] obstaclePrefabs;
    public int instancesPerPrefab;

    [Header("Placement")]
    public float firstObstacleDistance;
    public float spacing;
    public float distanceAhead;
    public float recycleDistanceBehind;
    public float ringHeight;
    public float movingChance;
    public float ringMoveLength;

    [HideInInspector]
    public GameObject lastDequeuedObject;

    private PlayerController _pl;
    private Pool[] pools;
    private List<GameObject> activeObstacles = new List<GameObject>();
    private List<GameObject> usedObstacles = new List<GameObject>();
    private float nextObstacleX;
    private bool firstRingPair = true;

    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }

        GameObject player = GameObject.FindWithTag("Player");
        _pl = player.GetComponent<PlayerController>();
        if (_pl == null)
        {
            Debug.LogError("No player found!");
        }

        pools = new Pool[obstaclePrefabs.Length];
        for (int i = 0; i < obstaclePrefabs.Length; i++)
        {
            pools[i] = gameObject.AddComponent<Pool>();
            pools[i].SetUpPool(obstaclePrefabs[i], instancesPerPrefab);
        }
        nextObstacleX = _pl.transform.position.x + firstObstacleDistance;
    }

    /// <summary>
    /// Spawning starts here rather than in Start, because Materials.instance is set in
    /// Materials.Start.
    /// </summary>
    void Update()
    {
        float playerX = _pl.transform.position.x;

        // Obstacles that nothing sends back (the brother of a scored ring, a line flown past) go
        // back once the player is past them.
        foreach (GameObject go in activeObstacles.ToArray())
        {
            if (go.transform.position.x < playerX - recycleDistanceBehind)
            {
                EnqueueObj(go.GetComponent<ISpawnable>().GetObjectID(), go);
            }
        }

        while (nextObstacleX < playerX + distanceAhead)
        {
            SpawnObstacle(nextObstacleX);
            nextObstacleX += spacing;
        }

        foreach (GameObject go in activeObstacles)
        {
            Ring r = go.GetComponent<Ring>();
            if (r != null && r.movesOnAxis)
            {
                r.MovingRing();
            }
        }
    }

    void SpawnObstacle(float x)
    {
        int id = Random.Range(0, obstaclePrefabs.Length);
        bool reused;
        GameObject go = DequeueObj(id, out reused);

        Ring ring = go.GetComponent<Ring>();
        if (ring != null)
        {
            Ring brother = DequeueObj(id, out reused).GetComponent<Ring>();
            ring.brotherRing = brother;
            brother.brotherRing = ring;
            PlaceRing(ring, x, ringHeight);
            PlaceRing(brother, x, -ringHeight);
            ColorRingPair(ring);

            Ring mover = Random.Range(0, 2) == 0 ? ring : brother;
            if (mover.IsCandidateToMove() && Random.value < movingChance)
            {
                mover.movesOnAxis = true;
                mover.startPoint = mover.transform.position;
                mover.endPoint = mover.transform.position - Vector3.up * Mathf.Sign(mover.transform.position.y) * ringMoveLength;
                mover.lineRenderer.enabled = true;
            }

            if (firstRingPair)
            {
                Ring target = ring.currentColorState == _pl.currentColorState ? ring : brother;
                target.upArrows.SetActive(true);
                firstRingPair = false;
            }
            return;
        }

        Vector3 pos = go.transform.position;
        pos.x = x;
        // A slide ring keeps the height that its SetInitialScale picked.
        if (go.GetComponent<SlideRing>() == null)
        {
            pos.y = 0;
        }
        go.transform.position = pos;

        ColorLine colorLine = go.GetComponent<ColorLine>();
        if (colorLine != null)
        {
            colorLine.ChangeColorState(Random.Range(0, 4));
            if (Random.value < movingChance)
            {
                colorLine.MakeMovingLine();
            }
        }

        // Its Start randomizes the colours only on the first use.
        FourColorLine fourColorLine = go.GetComponent<FourColorLine>();
        if (fourColorLine != null && reused)
        {
            fourColorLine.RandomizeColors();
        }

        FourCircle fourCircle = go.GetComponent<FourCircle>();
        if (fourCircle != null)
        {
            fourCircle.ChangeCenterPoint(pos);
            fourCircle.RandomizeColors();
        }

        SlideRing slideRing = go.GetComponent<SlideRing>();
        if (slideRing != null)
        {
            slideRing.ChangeColorState((int)_pl.currentColorState);
        }

        go.SetActive(true);
    }

    /// <summary>
    /// SetInitialScale restores what the obstacle's Start saved, so it runs only when an obstacle
    /// comes back for another use.
    /// </summary>
    GameObject DequeueObj(int id, out bool reused)
    {
        GameObject go = pools[id].Dequeue();
        ISpawnable spawnable = go.GetComponent<ISpawnable>();
        spawnable.SetObjectID(id);
        SetLayer(go.transform, 0);

        reused = usedObstacles.Contains(go);
        if (reused)
        {
            spawnable.SetInitialScale();
        }
        else
        {
            usedObstacles.Add(go);
        }

        activeObstacles.Add(go);
        lastDequeuedObject = go;
        return go;
    }

    void SetLayer(Transform t, int layer)
    {
        t.gameObject.layer = layer;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i), layer);
        }
    }

    void PlaceRing(Ring r, float x, float y)
    {
        Ring.ResetDefaultRing(r);
        r.transform.position = new Vector3(x, y, 0);
        r.gameObject.SetActive(true);
    }

    /// <summary>
    /// One ring of the pair gets the player's colour and its brother another one.
    /// </summary>
    void ColorRingPair(Ring ring)
    {
        int playerColor = (int)_pl.currentColorState;
        int otherColor = (playerColor + Random.Range(1, 4)) % 4;
        bool first = Random.Range(0, 2) == 0;
        ring.ChangeColorState(first ? playerColor : otherColor);
        ring.brotherRing.ChangeColorState(first ? otherColor : playerColor);
    }

    /// <summary>
    /// Recolours the ring pairs and slide rings still ahead of the player after a colour change.
    /// </summary>
    public void UpdateNextObstaclesState()
    {
        List<Ring> recoloured = new List<Ring>();
        foreach (GameObject go in activeObstacles)
        {
            if (go.transform.position.x <= _pl.transform.position.x)
            {
                continue;
            }

            Ring ring = go.GetComponent<Ring>();
            if (ring != null && !recoloured.Contains(ring.brotherRing) && !ring.gotPoint && !ring.brotherRing.gotPoint)
            {
                ColorRingPair(ring);
                recoloured.Add(ring);
                // The first pair's arrows stay on the ring of the player's colour.
                if (ring.upArrows.activeSelf || ring.brotherRing.upArrows.activeSelf)
                {
                    ring.upArrows.SetActive(ring.currentColorState == _pl.currentColorState);
                    ring.brotherRing.upArrows.SetActive(ring.brotherRing.currentColorState == _pl.currentColorState);
                }
            }

            SlideRing slideRing = go.GetComponent<SlideRing>();
            if (slideRing != null && !slideRing.playerEnteredVacuum)
            {
                slideRing.ChangeColorState((int)_pl.currentColorState);
            }
        }
    }

    /// <summary>
    /// Puts the obstacle back into its pool once; an obstacle already back is left alone.
    /// </summary>
    public void EnqueueObj(int id, GameObject go)
    {
        if (!activeObstacles.Remove(go))
        {
            return;
        }
        go.SetActive(false);
        pools[id].Enqueue(go);
    }

    public IEnumerator EnqueueAfterTime(int id, GameObject go, float time)
    {
        yield return new WaitForSeconds(time);
        EnqueueObj(id, go);
    }
}
