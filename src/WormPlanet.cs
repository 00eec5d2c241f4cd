/*
 * A pooled planet that carries a worm and a grenade launcher. Start finds the player and
 * randomizes the worm and planet colors. Update hands the object back to SpawnManager's queue once
 * the player is more than 5 units to its right. ResetWorm undoes a death and then resets the
 * launcher, scale and colors. SetInitialScale first moves the object to the origin with no
 * rotation.
 */
using UnityEngine;

public class WormPlanet : MonoBehaviour, ISpawnable
{
    private Vector3 _initialScale;
    private PlayerController _pl;
    public int objectID;

    public Transform worm;
    public GrenadeLauncher grenadeLauncher;
    public Transform glProjectile; 
    public WormMoveUp wormMoveUp;
    public SpriteRenderer planet;

    void Start()
    {
        _initialScale = transform.localScale;
        var player = GameObject.FindWithTag("Player");
        _pl = player.GetComponent<PlayerController>();
        if (_pl == null) {
            Debug.LogError("No player found!");
        }
        wormMoveUp.SetRandomSkinColor();
        SetRandomPlanetSkinColor();
    }

    void Update()
    {
        //Recycle objects
        if (_pl.transform.position.x > (transform.position.x + 5)) {
            SpawnManager.instance.EnqueueObj(objectID, this.gameObject);
        }
    }

    public void ResetWorm() { 
        // Reverses the death handling: the head at child 0 gets its children back on and is
        // hidden. The projectile and every other worm child are then re-enabled.
        Transform head = worm.GetChild(0);

        //turn on the head's children, then hide the head
        for (int i = 0, totalChildren = head.childCount; i < totalChildren; i++){
            head.GetChild(i).gameObject.SetActive(true);
        }
        head.gameObject.SetActive(false);
        //turn on glProjectile
        glProjectile.gameObject.SetActive(true);

        for (int i = 1, totalChildren = worm.childCount; i < totalChildren; i++){
            worm.GetChild(i).gameObject.SetActive(true);
        }

        //reset grenade launcher & planet skin color & scale
        grenadeLauncher.ResetWeapon();
        // Restores the scale captured in Start, so ResetWorm must not run before Start.
        this.transform.localScale = _initialScale;
        wormMoveUp.SetRandomSkinColor();
        SetRandomPlanetSkinColor();
    }

    public void SetRandomPlanetSkinColor() { 
        // Hue 0 to 0.12 with saturation and value between 0.5 and 0.7 gives muted reddish-brown
        // tones at full opacity.
        Color c = Random.ColorHSV(0, 0.12f, 0.5f,0.7f, 0.5f, 0.7f, 1, 1);
        planet.color = c;
    }

    public void SetInitialScale()
    {
        this.transform.position = Vector3.zero;
        this.transform.localScale = _initialScale;
        this.transform.rotation = Quaternion.identity;
        ResetWorm();
    }

    public int GetObjectID()
    {
        return this.objectID;
    }

    public void SetObjectID(int id)
    {
        this.objectID = id;
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }
}
