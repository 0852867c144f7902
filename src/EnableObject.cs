/*
 * Activates the assigned object when any collider enters this trigger.
 */
using UnityEngine;

public class EnableObject : MonoBehaviour {
	public GameObject gameObject;
	
	void  OnTriggerEnter ( Collider c  ){
		gameObject.SetActive(true);
	}
}
