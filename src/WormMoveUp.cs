/*
 * Drives a worm. It starts the Moving animation, and on touching the Player it plays a death
 * sound, hides every child after the first and shows child 0. SetRandomSkinColor gives four
 * sprites one shared tint.
 */
using UnityEngine;

public class WormMoveUp : MonoBehaviour
{
    private Coroutine c;

    public Animator animator;
    public SpriteRenderer h1;
    public SpriteRenderer h2;
    public SpriteRenderer h3;
    public SpriteRenderer h4;


    private void Start() {
        animator.SetBool("Moving", true);
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.CompareTag("Player")) {
            Music.instance.PlayWormDie(this.transform.position);
            for (int i = 1, total = transform.childCount; i < total; i++) {
                transform.GetChild(i).gameObject.SetActive(false);
            }
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }
    
    public void SetRandomSkinColor() { 
        float randomVal = Random.Range(0f,1f);
        Color c;
        // Seventy percent of the time the tint is a fully saturated red-to-orange hue between 0
        // and 0.12, and otherwise white.
        if (randomVal < 0.7f) {
            c = Random.ColorHSV( 0, 0.12f, 1, 1, 1, 1, 1, 1);
        }
        else {
            c = Color.white;
        }
        h1.color = c;
        h2.color = c;
        h3.color = c;
        h4.color = c;

    }
}
