/*
 * A weapon that fires its projectile when the player comes within range. It turns by the angle
 * toward the player, plays its launch effect and releases the projectile. After 0.8 s it drops
 * away by unfreezing its Rigidbody2D with spin, leftward drift and gravity. ResetWeapon restores
 * the physics, the local transform saved in Start and the projectile, and ResetWeaponDelayed
 * schedules that reset two seconds later.
 */
using UnityEngine;

public class GrenadeLauncher : MonoBehaviour
{
    private GameObject _pl;
    public Rigidbody2D rb;
    public GLProjectile projectile;
    public float projSpeed;
    public ParticleSystem launch_PS;
    public bool isDownWorm = false;
    //used for respawn purposes
    private Vector3 initialPosition;
    private Quaternion initialRotation; 


    private void Start()
    {
        _pl = GameObject.FindWithTag("Player");
        if (_pl == null)
        {
            Debug.LogError("No player found!");
        }

        initialPosition = this.transform.localPosition;
        initialRotation = this.transform.localRotation;

    }


    /// <summary>
    /// The range test compares only x: launcher x minus player x must be below 5, which also holds
    /// once the player is to the right. The projectile's launched flag limits firing to once per
    /// reset.
    /// </summary>
    private void Update()
    {

        //Detect player (delta distance checker)
        if ((transform.position.x - _pl.transform.position.x  < 5) && !projectile.launched)
        {
            //calculate the angle from RL to player 
            Vector3 rotation = Vector3.forward * Mathf.Atan2((transform.position.x - _pl.transform.position.x), _pl.transform.position.y - transform.position.y)
                * Mathf.Rad2Deg;
            // A launcher mounted upside down mirrors the angle and turns it 180 degrees, so a
            // computed 30 becomes 150.
            if (isDownWorm)
            {
                //account for inverted down worm rotation
                rotation.z *= -1;
                rotation.z += 180;
            }
            transform.Rotate(rotation);
            if (!launch_PS.isPlaying) {
                launch_PS.Play();
            }

            // Unparenting the projectile keeps its world-space flight separate from the launcher's
            // later tumbling.
            projectile.transform.parent = null;
            projectile.LaunchGrenade(projSpeed);
            projectile.gameObject.SetActive(true);
            // Invoke finds LoseWeapon by name after 0.8 s of scaled time, so renaming that method
            // stops the call.
            Invoke("LoseWeapon", 0.8f);
        }
        
    }

    public void LoseWeapon() {
        rb.freezeRotation = false;
        rb.angularVelocity = Random.Range(250f, 300f);
        rb.velocity = Vector2.left * Random.Range(1f, 2f);
        rb.gravityScale = 0.5f;
        Music.instance.PlayLaugh(this.transform.position);
    }
    
    public void ResetWeapon() {
        this.gameObject.SetActive(true);
        rb.freezeRotation = true;
        rb.angularVelocity = 0;
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0f;
        this.transform.localPosition = initialPosition;
        this.transform.localRotation = initialRotation;
        // isDownWorm is cleared on every reset, so anything that sets it must do so after this
        // call.
        isDownWorm = false;
        projectile.ResetProjectile();
    }

    public void ResetWeaponDelayed(){
        Invoke("ResetWeapon", 2f);
    }
}
