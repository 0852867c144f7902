using UnityEngine;
using System.Collections.Generic;

public class FXList : MonoBehaviour {
	public List<GameObject> m_Fx;
	
	/// <summary>
	/// Every listed object gets the same active state.
	/// </summary>
	public void Enable( bool on ) {
		foreach( GameObject go in m_Fx ) {
			go.SetActive( on );	// Toggle on the specified fx.
		}
	}
}
