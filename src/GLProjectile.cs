/*
 * A grenade projectile that waits under its launcher until LaunchGrenade gives it a speed, then
 * flies left in world space each frame. When it touches the Player, it detaches and plays the
 * explosion, hides itself and ends the game. ResetProjectile restores the parents and local
 * transform captured in Awake, so the same object can be fired again.
 */
using UnityEngine;

public class GLProjectile : MonoBehaviour
{
    [HideInInspector]
    public bool launched;
    
    private float speed;
    public ParticleSystem smoke_PS;
    public ParticleSystem fire_PS;
    public ParticleSystem explosion_PS;
    private Transform parentTransform;
    private GrenadeLauncher grenadeLauncher;
    private Transform explosionParentTransform;
    private Vector3 initialPosition;
    private Vector3 initialScale;
    private Vector3 downPoint;
    /// <summary>
    /// Captures the original parents and local transform before anything moves, because
    /// ResetProjectile puts everything back from these values.
    /// </summary>
    private void Awake() {

        downPoint = Camera.main.ScreenToWorldPoint(Vector3.zero);
        parentTransform = transform.parent;
        grenadeLauncher = parentTransform.GetComponent<GrenadeLauncher>();
        explosionParentTransform = explosion_PS.gameObject.transform.parent;
        initialPosition = this.transform.localPosition;
        initialScale = this.transform.localScale;
    }

    void Update() {

        if (launched) {
            // Scaling by deltaTime keeps the flight frame-rate independent: at speed 6 and 0.02 s
            // per frame it moves 0.12 units left.
            transform.Translate(Time.deltaTime * speed * Vector3.left, Space.World);
        }
    }

    public void LaunchGrenade(float speed){
        launched = true;
        this.speed = speed;

        Music.instance.PlayLaunchMissile(this.transform.position);
        if (!smoke_PS.isPlaying) {
            smoke_PS.Play();
        }
        if (!fire_PS.isPlaying) {
            fire_PS.Play();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // The isPlaying check keeps a second trigger during the explosion from calling
            // GameOver again.
            if (!explosion_PS.isPlaying) {
                explosion_PS.Play();
                // Detaching the explosion from its parent lets it stay in the scene apart from the
                // projectile, which is deactivated on the next line.
                explosion_PS.gameObject.transform.parent = null;
                this.gameObject.SetActive(false);
                Music.instance.PlayExplosion(transform.position);
                GameManager.instance.GameOver();
            }

        }
    }

    public void ResetProjectile(){
        launched = false;
        explosion_PS.gameObject.transform.parent = explosionParentTransform;
        this.transform.parent = parentTransform;
        this.transform.localPosition = initialPosition;
        this.transform.localScale = initialScale;
        this.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

}
