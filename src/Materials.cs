/*
 * Singleton set in Start that holds material arrays other scripts index by colour number;
 * duplicates destroy themselves.
 */
using UnityEngine;

public class Materials : MonoBehaviour {

    public static Materials instance;

    public Material[] gameMaterials;
    public Material[] solidColorMaterials;

    void Start ()
    {
		if(instance==null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
	}
	
	void Update () {
		
	}
}
