/*
 * MonoBehaviour with empty Start and Update, so it adds no behaviour.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
