/*
 * Moves this object every frame along an ellipse around its parent's position, which is read once
 * in Start. The radius sweeps back and forth between minRadius and maxRadius at stepRadius units
 * per second, and Phi advances by speed degrees per second.
 */
using UnityEngine;

public class CircleBehaviour : MonoBehaviour
{
    public float radius;
    public float speed;
    public float angleOffset;
    public float maxRadius;
    public float minRadius;
    public float stepRadius;
    public float xRadiusOffset;
    public float yRadiusOffset;

    private float Phi;
    private Vector3 centerPoint;

	void Start ()
	{
        centerPoint = transform.parent.transform.position;
	}

	void Update ()
	{
        Vector3 pos = transform.position;
        radius += stepRadius * Time.deltaTime;

        pos.x = (radius + xRadiusOffset) * Mathf.Cos((Phi + angleOffset) * Mathf.Deg2Rad) + centerPoint.x;
        pos.y = (radius + yRadiusOffset)* Mathf.Sin((Phi + angleOffset) * Mathf.Deg2Rad) + centerPoint.y;

        transform.position = pos;

        Phi += speed * Time.deltaTime;

        // The bounds are checked after the position is written, so the frame that crosses a bound
        // is drawn at the overshooting radius. Using Abs sets the direction even if stepRadius
        // started with the wrong sign.
        if (radius > maxRadius)
        {
            stepRadius = -1f * Mathf.Abs(stepRadius);
            radius = maxRadius;
        }
        if(radius < minRadius)
        {
            stepRadius = Mathf.Abs(stepRadius);
            radius = minRadius;
        }
	}
}
