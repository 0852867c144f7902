/*
 * Trigger that lifts each entering car onto its own balloon. It finds a human or AI driver on the
 * collider's root, spawns a balloon from marker_to_spawn as a child at this object's origin, and
 * hands the car root to that balloon's AttachCar.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrickBalloons : PlaceableObject
{
	public GameObject marker_to_spawn;
	
	private int car_count;
	
	private List<GameObject> destroy_marker = new List<GameObject>();
	
	private IDriver driver;
		
	void OnTriggerEnter(Collider coll)
	{
		GameObject colRoot = coll.transform.root.gameObject;
		
		if (colRoot.name == "jump_trick")
		{
			return; 
		}
		
		if (colRoot.GetComponent<DriverHuman>() != null)
		{
			driver = colRoot.GetComponent<DriverHuman>();
		}
		else
		{
			driver = colRoot.GetComponent<DriverAI>();
		}
		
		Debug.Log(driver);
		
		// Counts every entry not skipped above, with or without a driver, and numbers the balloon
		// names.
		car_count++;
		
		// instance
		if (driver != null)
		{
			Debug.Log ("Attach car to balloons : " + colRoot.name);
			
			// sound
			NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/Obstacles/sfxTrickEffect");
			
			GameObject balloon = (GameObject)Instantiate(this.marker_to_spawn, Vector3.zero, Quaternion.identity);
			balloon.transform.parent = transform;
			balloon.transform.localPosition = Vector3.zero;
			balloon.name = "balloon " + car_count;
			
			TrickBalloonObject balloonObject = balloon.GetComponent<TrickBalloonObject>();
			
			balloonObject.AttachCar(colRoot);
		}
	}
	
	void Update () 
	{
		
	}
}
