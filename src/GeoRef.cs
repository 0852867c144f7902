/*
 * Holds an inspector-assignable list of GameObject references.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeoRef : MonoBehaviour {
#region Members
	public List<GameObject> geo;
#endregion Members
}
