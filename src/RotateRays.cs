/*
 * Animates a UI rays image. It spins at rotationSpeed degrees per second and pulses its x and y
 * scale between about 1.00 and 1.15. Every three seconds it finishes fading its color toward a
 * random saturated, opaque hue, then picks a new target.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotateRays : MonoBehaviour
{
    public float rotationSpeed;
    public float scalingSpeed;
    public Image rays;

    private Color startColor;
    private Color endColor;
    private float colorChangePercent;
    private float duration;
    private float startTime;
    
    // Start is called before the first frame update
    void Start()
    {
        duration = 3f;
        endColor = Random.ColorHSV(0, 1, 0.6f, 1, 1, 1, 1, 1);
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate (0f, 0f, rotationSpeed * Time.deltaTime);

        Vector3 localScale = transform.localScale;
        // Reversing the sign at either bound makes the scale bounce, and it can pass a bound by
        // one frame's step before turning.
        if (localScale.x > 1.15f) {
            scalingSpeed *= -1;
        } 
        else if (localScale.x < 1.00f) {
            scalingSpeed *= -1;
        }
        localScale = localScale + (Vector3.right  + Vector3.up)* scalingSpeed * Time.deltaTime;
        transform.localScale = localScale;

        // The first fade starts from startColor's default value, transparent black.
        if (colorChangePercent >= 1) {
            startColor = endColor;
            endColor = Random.ColorHSV(0, 1, 0.6f, 1, 1, 1, 1, 1);
            colorChangePercent = 0;
            startTime = 0;
        }
        startTime += Time.deltaTime;
        colorChangePercent = Mathf.Clamp01(startTime / duration);
        this.rays.color = Color.Lerp(startColor, endColor, colorChangePercent);
    }
}
