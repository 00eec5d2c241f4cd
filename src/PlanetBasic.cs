/*
 * Moves a pooled background planet left while spinning it, and hands it back to its
 * PlanetsBackground pool once it is 4 units past the left edge, measured with
 * PlayerController.downPoint.
 */
using UnityEngine;

public class PlanetBasic : MonoBehaviour
{
    public float rotSpeed = 2;
    public float speed = 2;
    public SpriteRenderer planerSpriteRenderer;
    PlanetsBackground planetsBackground;
    int id;
    Vector3 downPoint;
    float xOffset;
    private void Start()
    {
        xOffset = -PlayerController.downPoint.x;
    }
    // Update is called once per frame
    void Update()
    {
        // This mirrors the spawn point in PlanetsBackground: planets appear 4 units right of the
        // view and are released 4 units left of it.
        if(transform.localPosition.x < Camera.main.transform.position.x - xOffset - 4)
        {
            planetsBackground.EnqueuePlanet(id, this);
        }

        transform.Rotate(Vector3.back * Time.deltaTime * rotSpeed);
        transform.Translate(Vector3.left * Time.deltaTime * speed, Space.World);
    }
    public void SetPlanetsManager(PlanetsBackground plBackground, int idx)
    {
        planetsBackground = plBackground;
        id = idx;
    }
}
