/*
 * Spins the object each frame about one local axis picked by axis, at rotateSpeed degrees per
 * second regardless of frame rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	public Axis axis;
	public float rotateSpeed =  5.0f;
	
	void Update ()
	{
		if (axis == Axis.X)
		{
			transform.Rotate(Vector3.forward * rotateSpeed * Time.deltaTime, Space.Self);	
		}
		
		if (axis == Axis.Y)
		{
			transform.Rotate(Vector3.up * rotateSpeed * Time.deltaTime, Space.Self);	
		}
		
		if (axis == Axis.Z)
		{
			transform.Rotate(Vector3.right * rotateSpeed * Time.deltaTime, Space.Self);	
		}	
	}
}
