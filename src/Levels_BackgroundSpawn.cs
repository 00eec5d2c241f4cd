/*
 * Keeps an endless backdrop behind the levels player by leapfrogging two background objects. Each
 * background's first child marks its end point; once the player is within 15 units of the current
 * end point, the other background is moved one displacement to the right of that point, shown, and
 * its end point becomes current. displacement is measured once from background1 and used for both.
 */
using UnityEngine;

public class Levels_BackgroundSpawn : MonoBehaviour
{
    LevelsPlayer _plLevels;
    public GameObject background1;
    public GameObject background2;
    Transform currentEndPoint;
    int currentBackground;
    float displacement;

    void Start()
    {
        _plLevels = GameObject.FindWithTag("Player").GetComponent<LevelsPlayer>();

        if (_plLevels == null)
        {
            Debug.Log("PlayerController component not found!");
        }
        currentEndPoint = background1.transform.GetChild(0);
        background2.SetActive(false);
        currentBackground = 1;
        displacement = (currentEndPoint.position - background1.transform.position).magnitude;//difference between first sprite.endpoint and sprite.position
    }

    void Update()
    {
        // Distance is measured in all axes, not only along x.
        if ((currentEndPoint.position - _plLevels.transform.position).magnitude < 15f)
        {
            if (currentBackground == 1)
            {
                background2.transform.position = displacement * Vector3.right + currentEndPoint.position;
                background2.SetActive(true);
                currentBackground = 2;
                currentEndPoint = background2.transform.GetChild(0);
            }
            else
            {
                background1.transform.position = displacement * Vector3.right + currentEndPoint.position;
                background1.SetActive(true);
                currentBackground = 1;
                currentEndPoint = background1.transform.GetChild(0);
            }
        }
    }
}
