/*
 * A pooled vertical bar made of stacked colour segments that together span the band from
 * PlayerController.downPoint.y to its mirror. Start sizes and stacks the segments, then gives each
 * one a distinct colour. Each segment's FourColorLineCollision receives the matching state, so the
 * player has to pass through the segment of its own colour.
 */
using System.Linq;
using UnityEngine;

public class FourColorLine : MonoBehaviour, ISpawnable
{
    private Vector3 _initialScale;

    public int objectID;

    public GameObject[] colorObjects;

    private Vector3 downPoint;
    private float pixelHeight;
    public Sprite line;

    void Start()
    {
        _initialScale = transform.localScale;

        // The value is copied once here, so later changes to PlayerController.downPoint do not
        // re-stack the segments.
        downPoint = PlayerController.downPoint;

        SetTransformsOfColorObjects();
        RandomizeColors();
    }

    void Update()
    {
    }

    public void RandomizeColors()
    {
        int count = colorObjects.Length;

        // Init list of ints
        var list = Enumerable.Range(0, count).ToList();

        // Take first random and remove from list
        var listCount = list.Count();
        var randomIndex = Random.Range(0, listCount);

        // Each pass draws a random remaining index and removes it, so every segment gets a
        // different material index and solidColorMaterials needs at least as many entries as there
        // are segments.
        for (int i = 0; i < count; i++)
        {
            colorObjects[i].GetComponent<SpriteRenderer>().material = Materials.instance.solidColorMaterials[list[randomIndex]];
            
            FourColorLineCollision fcl = colorObjects[i].GetComponent<FourColorLineCollision>();

            if(fcl == null)
            {
                Debug.Log("Error: No FourColorLineCollision found in child.");
            }

            // Keeps the segment's collision state equal to the material index just applied.
            fcl.ChangeState(list[randomIndex]);
            list.RemoveAt(randomIndex);

            listCount = list.Count();
            randomIndex = Random.Range(0, listCount);
        }
    }

    private void SetTransformsOfColorObjects()
    {
        float downPointY = downPoint.y;
        // The band is split into quarters, one per segment. For example, downPoint.y = -4 gives a
        // length of 8 and a segment height of 2.
        float length = Mathf.Abs(downPointY) * 2;
        Vector3 size = length / 4f * Vector3.up;

        float lineHeight = line.bounds.size.y * transform.localScale.y;
        // s converts the wanted segment height into a y scale: the sprite's height times this
        // object's y scale gives the height at scale 1.
        float s = size.y / lineHeight;

        int n = colorObjects.Length;

        // Segments are placed from the last index upward, because each one is positioned from the
        // one below it at i + 1.
        for (int i = n - 1; i >= 0; i--)
        {
            // Index 3 is the bottom segment. With downPoint.y = -4, the centres land at -3 for
            // index 3, then -1, 1 and 3.
            if(i == 3) // Bottom point
            {
                Vector3 pos = transform.position;
                pos.y = downPointY + size.y / 2f;
                colorObjects[i].transform.position = pos;

                Vector3 scale = colorObjects[i].transform.localScale;
                scale.y = s;
                colorObjects[i].transform.localScale = scale;
            }
            else
            {
                Vector3 pos = transform.position;
                pos.y = colorObjects[i+1].transform.position.y + size.y;
                colorObjects[i].transform.position = pos;

                Vector3 scale = colorObjects[i].transform.localScale;
                scale.y = s;
                colorObjects[i].transform.localScale = scale;
            }
        }
    }

    public void SetInitialScale()
    {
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
