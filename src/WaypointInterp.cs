/*
 * Goto and Update have empty bodies, so calling them changes nothing.
 */
using UnityEngine;

public class WaypointInterp : MonoBehaviour 
{
	Vector3 origPos;
	Vector3 origRot;
	float m_time; 
	float m_timeMax = 1.0f;

	void Update()
	{
	}

	public void Goto(GameObject waypoint, float time)
	{
	}
}
