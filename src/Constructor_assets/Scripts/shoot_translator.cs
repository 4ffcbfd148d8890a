/*
 * Shoot broadcasts ShootEm to this object and all its children.
 */
using UnityEngine;

public class shoot_translator : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	public void Shoot(){
		gameObject.BroadcastMessage ("ShootEm", SendMessageOptions.DontRequireReceiver);		
	}
}
