/*
 * A pooled ring of coloured elements that orbits its own centre. The elements are spread evenly
 * around it, and each one carries a FourCircleCollision that checks the player's colour.
 * RandomizeColors deals out distinct colours and syncs each element's collision state. It can also
 * place a slow-motion power-up ahead of the circle. If the player gets past the circle's right
 * edge, the game ends.
 */
using System.Linq;
using UnityEngine;

public class FourCircle : MonoBehaviour, ISpawnable
{
    private float angleOffset;
    private float angleOffsetStep;
    private float Phi;
    private Vector3 centerPoint;
    private Vector3 _initialScale;
    private GameObject _player;

    public int objectID;
    [Header("Elements")]
    public GameObject[] elements;
    [Header("Circle Details")]
    public float radius;
    public float speed;
    public float xRadiusOffset;
    public float yRadiusOffset;

	void Start ()
	{
        _player = GameObject.FindWithTag("Player");
        _initialScale = transform.localScale;
        centerPoint = transform.position;
        // Even spacing: with four elements the step is 90, so the elements sit at Phi + 0, 90, 180
        // and 270 degrees.
        angleOffsetStep = 360f / elements.Length;
    }
	
	void Update ()
	{
        // The right edge is the centre plus the horizontal radius, and 2 more units give the
        // player some slack.
        if(_player.transform.position.x > transform.position.x + radius + xRadiusOffset + 2f)
        {
            GameManager.instance.GameOver();
        }

        Vector3 pos = transform.position;
        for (int i = 0; i < elements.Length; i++)
        {
            // The z value comes from the circle's own position for every element.
            pos.x = (radius + xRadiusOffset) * Mathf.Cos((Phi + angleOffset) * Mathf.Deg2Rad) + centerPoint.x;
            pos.y = (radius + yRadiusOffset) * Mathf.Sin((Phi + angleOffset) * Mathf.Deg2Rad) + centerPoint.y;
            elements[i].transform.position = pos;
            angleOffset += angleOffsetStep;
        }
        // Resetting here makes each frame lay the elements out starting from angle Phi again.
        angleOffset = 0;
        Phi += speed * Time.deltaTime;
    }

    public void RandomizeColors()
    {
        float rand = Random.Range(0f, 1f);
        // Roughly one time in three, a power-up is placed 5 units to the right. Its vertical
        // offset works out to (6 * rand - 1) * 5, so rand = 0 gives -5 and rand = 0.3 gives 4.
        if(rand < 0.33333334f)
        {
            GameObject go = Pooling.instance.GetElement(PowerUpPool.slowMotionPowerUp);
            go.SetActive(true);
            go.transform.position = transform.position + Vector3.right * 5f + Vector3.up * ((rand - 0.33333334f) * 3f + rand * 3f) * 5f;
        }

        int count = elements.Length;

        // Init list of ints
        var list = Enumerable.Range(0, count).ToList();

        // Take first random and remove from list
        var listCount = list.Count();
        var randomIndex = Random.Range(0, listCount);

        // Each pass takes a random remaining index and removes it, so every element gets a
        // different material index from 0 to count - 1. solidColorMaterials therefore needs at
        // least count entries.
        for (int i = 0; i < count; i++)
        {
            elements[i].GetComponent<SpriteRenderer>().material = Materials.instance.solidColorMaterials[list[randomIndex]];

            FourCircleCollision fc = elements[i].GetComponent<FourCircleCollision>();

            if(fc == null)
            {
                Debug.Log("Error: No FourColorLineCollision found in child.");
            }

            // The collision state uses the same index as the material, so the colour shown and the
            // colour checked agree.
            fc.ChangeState(list[randomIndex]);
            list.RemoveAt(randomIndex);

            listCount = list.Count();
            randomIndex = Random.Range(0, listCount);
        }
    }

    /// <summary>
    /// centerPoint is otherwise fixed at the position seen in Start, so a reused circle keeps
    /// orbiting its old centre unless this is called.
    /// </summary>
    public void ChangeCenterPoint(Vector3 newPoint)
    {
        centerPoint = newPoint;
    }

    public void ChangeSpeed(int newSpeed)
    {
        speed = newSpeed;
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
