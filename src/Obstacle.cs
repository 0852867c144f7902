/*
 * Breakable obstacle that bursts apart when an active, non-kinematic driver first enters its
 * trigger. Each child gets a random spin and a launch velocity along the driver's horizontal
 * heading with a random upward lift. Update then moves and rotates the children and subtracts
 * gravity from their vertical velocity every frame. Five seconds after the burst, the pieces are
 * shrunk to zero and dropped from the list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Obstacle :  PlaceableObject
{
	public bool	m_bActive = true;
	
	public float gravity = 1.0f;
	
	private List<MoveStruct>	m_things;
	
	/// <summary>
	/// Negative until the burst, then the number of seconds since it.
	/// </summary>
	private float m_active = -1;
	
	struct MoveStruct
	{
		public GameObject obj;
		public float	pitch;
		public float 	yaw;
		public float	roll;
		
		public Vector3	dir;
	}
	
	void Awake()
	{
		m_things = new List<MoveStruct>();
	}
	
    void OnTriggerEnter(Collider coll)
    {
		
		if (m_bActive == false)
			return;
		
		IDriver driver = coll.gameObject.GetComponent<IDriver>();
       
		if (driver != null && m_bHit == false && driver.GetComponent<Rigidbody>().isKinematic == false)
		{
			// explode
			
			foreach(Transform t in gameObject.transform)
			{
				MoveStruct v;
				
				v = new MoveStruct();
				v.obj = t.gameObject;
				
				// Integer Random.Range, so spins are whole degrees per second from -500 to 499.
				v.pitch = UnityEngine.Random.Range(-500, 500);
				v.yaw = UnityEngine.Random.Range(-500, 500);
				v.roll = UnityEngine.Random.Range(-500, 500);
				
				Vector3	dir = coll.gameObject.rigidbody.velocity;
				dir = new Vector3(dir.x, 0, dir.z);
				dir.Normalize();
				
				// Example: a driver heading along +X gives (1, 0.3 to 0.8, 0), which times 50
				// below becomes e.g. (50, 25, 0).
				dir = new Vector3(dir.x, 0.3f + UnityEngine.Random.Range(0.0f, 0.5f), dir.z);
				
				v.dir = dir * 50;
				
				m_things.Add(v);
			}
			
			
			m_active = 0;
			
			
            m_bHit = true;
			if (soundPath == string.Empty)
			{	
                SoundManager.Instance.Play("Audio/Obstacles/sfxPop", UnityEngine.Random.Range(0.9f,1.1f));
			}
			else
                SoundManager.Instance.Play(soundPath, UnityEngine.Random.Range(0.9f,1.1f));
			
		}
    }
	
	void Update()
	{
		if (m_active >= 0)
		{
			m_active += Time.deltaTime;
			
			if (m_active > 5)
			{
				foreach(MoveStruct v  in m_things)
				{
					v.obj.transform.localScale = new Vector3(0, 0, 0);	
				}
				
				m_things.Clear();
			}
		}
		
		if (m_things.Count > 0)
		{
			// MoveStruct is a value type and foreach yields read-only copies, so the updated
			// velocities go into a new list that replaces the old one.
			List <MoveStruct> moved = new List <MoveStruct>();
			foreach(MoveStruct v  in m_things)
			{
				v.obj.transform.Rotate(v.pitch * Time.deltaTime, v.yaw * Time.deltaTime, v.roll * Time.deltaTime);
				v.obj.transform.position +=  v.dir * Time.deltaTime;
				
				MoveStruct next = new MoveStruct();
				
				next.pitch = v.pitch;
				next.yaw = v.yaw;
				next.roll = v.roll;
				next.obj = v.obj;
				next.dir = new Vector3(v.dir.x, v.dir.y - gravity,v.dir.z);
				
				moved.Add(next);
			}
			
			m_things.Clear();
			m_things = moved;
		}
	}
	
	void OnCollisionEnter(Collision coll)
	{		
		SoundManager.Instance.Play("Audio/Obstacles/sfxGenericHit", UnityEngine.Random.Range(0.8f,1.2f));
	}
	
}
