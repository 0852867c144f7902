/*
 * Holds the offsets that CameraTrack.SetTarget scales into the camera position and look point.
 */
using UnityEngine;

public class CameraTarget : MonoBehaviour {
	public Vector3 offset;
	public Vector3 lookOffset;
}
