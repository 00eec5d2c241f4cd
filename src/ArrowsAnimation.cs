/*
 * Cycles a highlight along the arrows array. Every timeInterval seconds the lit arrow drops to
 * alphaValue and the next one, wrapping to index 0, becomes fully opaque.
 */
using UnityEngine;

public class ArrowsAnimation : MonoBehaviour {

    private float timePassed;
    private int idx;

    public SpriteRenderer[] arrows;
    public float timeInterval;
    public float alphaValue;

	void Start () {
		
	}
	
	void Update () {
		if(timePassed<timeInterval)
        {
            timePassed += Time.deltaTime;
        }
        else
        {
            // Resetting to 0 rather than subtracting drops the overshoot, so each step lasts
            // slightly more than timeInterval.
            timePassed = 0;
            Color col = arrows[idx].color;
            col.a = alphaValue;
            arrows[idx].color = col;

            if (idx == (arrows.Length - 1))
            {
                idx = 0;
            }
            else
            {
                idx++;
            }
            col = arrows[idx].color;
            col.a = 1;
            arrows[idx].color = col;

        }
	}
}
