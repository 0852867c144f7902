/*
 * Trigger that runs a human-driven car through an animated trick. On entry it snaps the car to
 * Root, parents it there, plays AnimName on Root's Animator, and turns off the car's physics and
 * collider. Update pins the car to Root while that state plays. Afterwards it restores physics,
 * sets an exit velocity and clears GameManager's m_bDoingTrick flag, which blocks any other trick
 * from starting in the meantime.
 */
using UnityEngine;

public class TrickObject : PlaceableObject
{
	public GameObject Root;
	
	public Vector3 exitVelocity;
	
	public string AnimName = "BridgeJump";
	
	private bool m_bPlaying = false;
	private IDriver driver;
	private Vector3 lastPosition;
	
	void OnTriggerEnter(Collider coll)
	{
		if (NUSingletonMonoBehaviour<GameManager>.Instance.m_bDoingTrick)
		{
			return; 
		}
		driver = coll.gameObject.GetComponent<DriverHuman>();
		if(driver != null)
		{
			// Cars in a slip zone pass through without a trick.
			if (!driver.InSlipZone())
			{
				// sound
				NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/Obstacles/sfxTrickEffect");

				NUSingletonMonoBehaviour<GameManager>.Instance.m_bDoingTrick = true;
				driver.gameObject.GetComponent<Rigidbody>().MovePosition(Root.transform.position);
				driver.gameObject.GetComponent<Rigidbody>().MoveRotation(Root.transform.rotation);
				driver.transform.parent = Root.transform;
				Root.GetComponent<Animator>().Play(AnimName, 0, 0f);
				driver.gameObject.GetComponent<Rigidbody>().isKinematic = true;
				driver.gameObject.GetComponent<Collider>().enabled = false;
			}
		}
	}
	
	
	void Update()
	{
		// start
		if (Root.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(AnimName))
		{
			m_bPlaying = true;
		}
		
		if (m_bPlaying && driver != null)
		{
			// check finished
			if (!Root.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(AnimName))
			{
				m_bPlaying = false;
				
				// disable, reset, release car
				driver.gameObject.GetComponent<Rigidbody>().isKinematic = false;
				driver.transform.parent = null;
				
				// release speed
				if (exitVelocity == Vector3.zero)
				{
					// A zero exitVelocity carries over the last frame's animated motion; otherwise
					// exitVelocity is turned by this object's rotation.
					driver.gameObject.GetComponent<Rigidbody>().velocity = (driver.transform.position - lastPosition)/Time.deltaTime;
				}
				else
				{
					driver.gameObject.GetComponent<Rigidbody>().velocity = transform.rotation * exitVelocity;
				}
				
				driver.gameObject.GetComponent<Collider>().enabled = true;
				driver.GetComponent<IDriveTrain>().SetCenterOfMass();
				NUSingletonMonoBehaviour<GameManager>.Instance.m_bDoingTrick = false;
				
			}
		}
		
		// attching to car during anim
		if (m_bPlaying && driver != null)
		{
			// Recorded before the snap, so the release velocity above reflects one frame of
			// animated movement.
			lastPosition = driver.transform.position;
			driver.transform.position = Root.transform.position;
			driver.transform.rotation = Root.transform.rotation;
		}
	}

}
