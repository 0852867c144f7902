/*
 * Draws editor gizmos from this object's own colliders, as wireframe or solid shapes chosen by
 * gizmoType, or as a plain cube of gizmoSize when gizmoType is NO_COLLIDER. Collider shapes are
 * drawn through the object's local-to-world matrix, so the collider's local center, size and
 * radius follow the object's position, rotation and scale.
 */
using UnityEngine;

public class EditorGizmo : MonoBehaviour {

	public GizmoTypes gizmoType;
	public float gizmoSize = 1.0f;
	public Color color;

	/// <summary>
	/// Scratch copies of the collider's size, center and radius, overwritten on every draw before
	/// use.
	/// </summary>
	private float boundsX;
	private float boundsY;
	private float boundsZ;
	private float centerX;
	private float centerY;
	private float centerZ;
	private float radius;

	void OnDrawGizmos()
	{			
		// The color applies to every shape drawn below, including the NO_COLLIDER cube.
		Gizmos.color = color;
		if (gizmoType == GizmoTypes.WIRE) {
			// Box and sphere checks are independent, so an object with both colliders gets both
			// shapes.
			if (GetComponent<BoxCollider> ()) {
				// With this matrix the collider's center and size, which are in local space, land
				// where the collider really sits in the world.
				Gizmos.matrix = transform.localToWorldMatrix;
				boundsX = GetComponent<BoxCollider> ().size.x;
				boundsY = GetComponent<BoxCollider> ().size.y;
				boundsZ = GetComponent<BoxCollider> ().size.z;
				centerX = GetComponent<BoxCollider> ().center.x;
				centerY = GetComponent<BoxCollider> ().center.y;
				centerZ = GetComponent<BoxCollider> ().center.z;
				Gizmos.DrawWireCube (new Vector3 (centerX, centerY, centerZ), new Vector3 (boundsX, boundsY, boundsZ));
			}
			if (GetComponent<SphereCollider> ()) {
				Gizmos.matrix = transform.localToWorldMatrix;
				centerX = GetComponent<SphereCollider> ().center.x;
				centerY = GetComponent<SphereCollider> ().center.y;
				centerZ = GetComponent<SphereCollider> ().center.z;
				radius = GetComponent<SphereCollider> ().radius;
				Gizmos.DrawWireSphere (new Vector3 (centerX, centerY, centerZ), radius);
			}
		} else if (gizmoType == GizmoTypes.SOLID) {
			if (GetComponent<BoxCollider> ()) {
				Gizmos.matrix = transform.localToWorldMatrix;
				boundsX = GetComponent<BoxCollider> ().size.x;
				boundsY = GetComponent<BoxCollider> ().size.y;
				boundsZ = GetComponent<BoxCollider> ().size.z;
				centerX = GetComponent<BoxCollider> ().center.x;
				centerY = GetComponent<BoxCollider> ().center.y;
				centerZ = GetComponent<BoxCollider> ().center.z;
				Gizmos.DrawCube (new Vector3 (centerX, centerY, centerZ), new Vector3 (boundsX, boundsY, boundsZ));
			}
			if (GetComponent<SphereCollider> ()) {
				Gizmos.matrix = transform.localToWorldMatrix;
				centerX = GetComponent<SphereCollider> ().center.x;
				centerY = GetComponent<SphereCollider> ().center.y;
				centerZ = GetComponent<SphereCollider> ().center.z;
				radius = GetComponent<SphereCollider> ().radius;
				Gizmos.DrawSphere (new Vector3 (centerX, centerY, centerZ), radius);
			}
		} else if(gizmoType == GizmoTypes.NO_COLLIDER) {
			// The cube is placed at the world position, so it ignores the object's rotation and
			// scale.
			Gizmos.DrawCube (transform.position, new UnityEngine.Vector3(gizmoSize, gizmoSize, gizmoSize));
		}			
	}
}
