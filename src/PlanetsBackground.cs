/*
 * Keeps up to five decorative planets drifting across the background by recycling instances from
 * one queue per prefab in planets. Start prefills three inactive instances per prefab. Once every
 * rate seconds, Update takes an instance of a random prefab, randomizes its scale, speeds and
 * tint, and places it past the right edge. Each PlanetBasic calls EnqueuePlanet on itself when it
 * leaves on the left; this deactivates it and lowers the count that limits spawning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlanetsBackground : MonoBehaviour
{
    public float rate;
    public float minSize;
    public float maxSize;
    public float minSpeed;
    public float maxSpeed;
    public float minRotationSpeed;
    public float maxRotationSpeed;
    public PlanetBasic[] planets;
    int nrOfPlantes;
    Queue<PlanetBasic>[] planetsInQueue;
    Vector3 downPoint;
    float timeLastSpawned;
    float xOffset;
    int planetsInScene = 0;

    // Start is called before the first frame update
    void Start()
    {
        downPoint = Camera.main.ScreenToWorldPoint(Vector3.zero);
        xOffset = -downPoint.x;
        // Starting the timer one interval back lets the first spawn happen on the first frame.
        timeLastSpawned = -rate;

        nrOfPlantes = planets.Length;
        planetsInQueue = new Queue<PlanetBasic>[nrOfPlantes];

        for (int i = 0; i < nrOfPlantes; i++)
        {
            planetsInQueue[i] = new Queue<PlanetBasic>();
            for(int k = 0; k < 3; k++)
            {
                PlanetBasic pl = Instantiate(planets[i]);
                pl.SetPlanetsManager(this, i);
                EnqueuePlanet(i, pl);
            }
        }
        // EnqueuePlanet decremented the counter once for each prefilled instance, so it is set
        // back to zero here. After this, only DequeuePlanet and later EnqueuePlanet calls change
        // it.
        planetsInScene = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (timeLastSpawned + rate < Time.time)
        {
            if(planetsInScene < 5)
            {
                int idx = Random.Range(0, nrOfPlantes);
                PlanetBasic pl = DequeuePlanet(idx);
                
                float size = Random.Range(minSize, maxSize);

                Vector3 ls = pl.transform.localScale;
                ls.x = size;
                ls.y = size;
                pl.transform.localScale = ls;
                pl.speed = Random.Range(minSpeed, maxSpeed);
                pl.rotSpeed = Random.Range(minRotationSpeed, maxRotationSpeed);
                pl.speed = Random.Range(minSpeed, maxSpeed);
                pl.rotSpeed = Random.Range(minRotationSpeed, maxRotationSpeed);


                Vector3 pos = Vector3.one;
                // This is 4 units past the right edge of the view, provided the camera's x was 0
                // when xOffset was measured in Start.
                pos.x = Camera.main.transform.position.x + xOffset + 4;
                pos.y = Random.Range(downPoint.y, -downPoint.y);

                pl.transform.position = pos;

                pl.gameObject.SetActive(true);

                timeLastSpawned = Time.time;
            }
        }
    }
    public PlanetBasic DequeuePlanet(int idx)
    {
        PlanetBasic planet;
        // An empty queue grows the pool with a new instance tied to this manager and index, so a
        // spawn does not have to wait for a planet to return.
        if (planetsInQueue[idx].Count <= 0)
        {
            planet = Instantiate(planets[idx]);
            planet.SetPlanetsManager(this, idx);
        }
        else
        {
            planet = planetsInQueue[idx].Dequeue();
        }
        planetsInScene++;
        RandomizeColor(planet.planerSpriteRenderer);
        return planet;
    }

    public void EnqueuePlanet(int idx, PlanetBasic pl)
    {
        planetsInScene--;
        pl.gameObject.SetActive(false);
        planetsInQueue[idx].Enqueue(pl);
    }
    public void RandomizeColor(SpriteRenderer sr)
    {
        // Hue runs from 0 to 0.12, saturation and value from 0.5 to 0.7, and alpha is always 1.
        Color color = Random.ColorHSV(0f, 0.12f, 0.5f, 0.7f, 0.5f, 0.7f, 1f, 1f);
        sr.color = color;
    }
}
