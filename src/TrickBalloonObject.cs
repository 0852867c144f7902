/*
 * Carries a car through the "balloon_jump01" animation. AttachCar parents the car to the balloon,
 * turns off its physics and collider, and starts the animation. Update pins the car to the balloon
 * each frame while that state plays. When the state ends, Update restores physics, gives the car
 * an exit velocity and destroys the balloon.
 */
using UnityEngine;

public class TrickBalloonObject : MonoBehaviour 
{
	private GameObject car; 
	
	private Animator ani;
	
	private bool _isPlaying;
	
	private Vector3 lastPosition;
	
	private Vector3 exitVelocity = new Vector3(0f, 0f, 50f);
	
	void Awake()
	{
		ani = GetComponent<Animator>(); 
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
		// anim playing?
		if (ani.GetCurrentAnimatorStateInfo(0).IsName("balloon_jump01") && car != null)
		{
			_isPlaying = true;
			Debug.Log ("balloon anim playing: " + car.name);
		}
		
		// synching car to balloons
		if (_isPlaying && car != null)
		{
			// check end
			if (!ani.GetCurrentAnimatorStateInfo(0).IsName("balloon_jump01"))
			{
				Debug.Log ("balloon anim done: " + car.name);
				Debug.Log ("destroy and release car");
				
				// disable, reset, release car
				car.GetComponent<Rigidbody>().isKinematic = false;
				car.transform.parent = null;
				
				// release speed
				if (exitVelocity == Vector3.zero)
				{
					// With a zero exit velocity the car keeps its last frame's motion: 0.5 units
					// moved in a 0.02 s frame gives 25 units per second.
					car.GetComponent<Rigidbody>().velocity = (car.transform.position - lastPosition) / Time.deltaTime;
				}
				else
				{
					car.GetComponent<Rigidbody>().velocity = transform.rotation * exitVelocity;
				}
				
				car.GetComponent<Collider>().enabled = true;
				car.GetComponent<IDriveTrain>().SetCenterOfMass();
				
				// destroy balloon
				Destroy(gameObject);
			}
			
			if (_isPlaying && car != null)
			{
				// Stored before the snap, so the next frame's difference is one frame of animated
				// motion.
				lastPosition = car.transform.position;
				car.transform.position = transform.position;
				car.transform.rotation = transform.rotation;
			}
		}
	}
	
	public void AttachCar(GameObject newCar)
	{
		car = newCar; 
		
		// parent, rotation, match, disable rb, disable collider, run balloons
		car.GetComponent<Rigidbody>().MoveRotation(transform.rotation);
		car.transform.parent = transform;
		car.transform.localPosition = Vector3.zero;
		// Kinematic so physics does not fight the animated pose.
		car.GetComponent<Rigidbody>().isKinematic = true;
		car.GetComponent<Collider>().enabled = false;
		
		// play anim
		ani.Play ("balloon_jump01", 0, 0f);
	}
}
