/*
 * Spins its object each frame by Rotation degrees per second, scaled by Speed.
 */
using UnityEngine;

public class Tumble : MonoBehaviour {
	public Vector3 Rotation;
	public float Speed = 1;	
	
	void Update()
	{
		transform.Rotate(Rotation * Speed * Time.deltaTime);
	}
}
