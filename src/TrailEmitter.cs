using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Leaves a trail of the points it passes: NewTrail starts one, EndTrail ends it.
/// </summary>
public class TrailEmitter : MonoBehaviour
{
	public List<List<Vector3>> trails = new List<List<Vector3>>();
	List<Vector3> m_current;

	public void NewTrail()
	{
		m_current = new List<Vector3>();
		m_current.Add(transform.position);
		trails.Add(m_current);
	}

	public void EndTrail()
	{
		m_current = null;
	}

	void LateUpdate()
	{
		if (m_current != null && m_current[m_current.Count - 1] != transform.position)
			m_current.Add(transform.position);
	}
}
