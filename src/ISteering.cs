/*
 * Turns the vehicle and its wheel visuals toward a target point on the horizontal plane.
 * RotateVehicleToward measures the signed yaw angle to the point and, only while the drive train
 * reports driving, rotates the rigidbody by that many degrees per second. It aims each wheel
 * collider transform at the point and turns the tire meshes by a smoothed, clamped angle.
 */
using UnityEngine;
using System.Collections.Generic;

public class ISteering : MonoBehaviour{

	public List<WheelCollider> wheels;
	public List<Transform> tires;
	
	public float m_fDisabledTimer = 0f;

	public float m_smoothedAngle = 0f;
	public float responsiveness = 0.035F;
	
	bool steermode = true;
	
	public float steerMax = 4f;

	public void RotateVehicleBy( Quaternion toQuaternion)
	{

		transform.rotation = Quaternion.Slerp(transform.rotation, toQuaternion, this.responsiveness);
	}

	public void RotateVehicleToward( Vector3 point )
	{

		// While the disable timer runs, each call only counts it down and skips steering.
		if(this.m_fDisabledTimer > 0f)
		{
			this.m_fDisabledTimer -= Time.deltaTime;
			return;
		}

		Vector3 faceDirection = point - transform.position;


        faceDirection = new Vector3(faceDirection.x, 0f, faceDirection.z);

		Quaternion targetQuaternion = Quaternion.LookRotation(faceDirection);


        faceDirection.Normalize();
        Vector3 fwd = new Vector3(transform.forward.x, 0f, transform.forward.z);
        fwd.Normalize();
        Vector3 right = new Vector3(transform.right.x, 0f, transform.right.z);

        float yMag = Vector3.Angle(fwd, faceDirection);
        
        // The dot product is negative when the target lies to the left, so yMag becomes signed and
        // a positive value turns right.
        if(Vector3.Dot(faceDirection, right) < 0)
        {
            yMag = -yMag;
        }

		// Exponential smoothing that takes 20% of the new angle on each call.
		this.m_smoothedAngle = yMag * 0.2f + m_smoothedAngle * 0.8f;
       
		if(this.gameObject.GetComponent<IDriveTrain>().m_bDriving)
		{
			Quaternion toTurn = new Quaternion();
			toTurn.eulerAngles = new Vector3(0, yMag * Time.deltaTime, 0);
			this.gameObject.GetComponent<Rigidbody>().MoveRotation(this.gameObject.GetComponent<Rigidbody>().rotation * toTurn);
			
		}

		for( int i = 0; i < wheels.Count; i++)
		{

            if (this.steermode)
            {
                Quaternion q2 = Quaternion.FromToRotation(fwd, faceDirection);
                this.wheels[i].transform.rotation =  transform.rotation * q2;
            }
            else
            {
                this.wheels[i].transform.rotation = targetQuaternion;
            }

		}

		if(this.wheels.Count == 0 )
		{
			Debug.Log(this.gameObject + "Missing wheels in Steering");
		}
		
		for(int i = 0; i < tires.Count; i++)
		{
			// The smoothed angle is multiplied by steerMax and clamped to ±10 × steerMax: with
			// steerMax 4, an angle of 15 gives 60, which is clamped to 40.
			this.tires[i].transform.localRotation = Quaternion.AngleAxis(Mathf.Clamp( this.m_smoothedAngle * this.steerMax, -this.steerMax * 10f, this.steerMax * 10f ) , Vector3.up);
		}
	}
}
