/*
 * Shows a distance in meters on four rolling digit wheels, with units in column 0 up to thousands
 * in column 3. Each wheel turns 36 degrees per digit around x, and only during the last part of
 * each step. Below its threshold a wheel keeps its previous angle.
 */
using UnityEngine;
using System.Collections.Generic;

public class Odometer : MonoBehaviour
{

	public List<GameObject> 	m_columns;
	public float				distance;						// in meters
	
	private void ConvertDistanceToRotation(float distance)
	{		
		float rotationDistance = distance;
		
		SetWheelTo( m_columns[3], (rotationDistance / 1000f), 0.98f );
		// Example: 1234.7 gives wheel values 1.2347, 2.347, 3.47 and 4.7; only the units wheel,
		// whose fraction 0.7 is over its 0.5 threshold, turns.
		rotationDistance -= 1000 * (int)(rotationDistance / 1000f);
		
		SetWheelTo( m_columns[2], (rotationDistance / 100f), 0.9f );
		rotationDistance -= 100 * (int)(rotationDistance / 100f);			
		
		SetWheelTo( m_columns[1], (rotationDistance / 10f), 0.8f );
		rotationDistance -= 10 * (int)(rotationDistance / 10f);
		
		SetWheelTo( m_columns[0], rotationDistance, 0.5f );
	}
	
	//------
	
	private void SetWheelTo( GameObject column, float i, float flipThreshold )
	{
		// Example for the units wheel at 4.7: the factor is 1 / (1 − 0.5) = 2, so the angle is 36
		// × 4 + (0.7 − 0.5) × 2 × 36 = 158.4 degrees below the odometer's own x angle, reaching
		// 180 as the value nears 5.
		float deltaValue = i - (int)i;
		
		if (deltaValue > flipThreshold) {
			float wantedWheelDistance = 1.0f / (1.0f - flipThreshold);
			column.transform.eulerAngles = this.transform.eulerAngles - new Vector3( ((36.0f * Mathf.Floor( i )) + ((deltaValue - flipThreshold) * wantedWheelDistance * 36.0f)), 0.0f, 0.0f );	
		}	
	}
		
	//------
	
	private void Update()
	{
		ConvertDistanceToRotation(this.distance);
	}
}
