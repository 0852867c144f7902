/*
 * Offers two end-of-fade actions: deactivate this object or destroy it.
 */
using UnityEngine;

public class FadeDialogComplete : MonoBehaviour {

	public void OnFadeComplete() {
		this.gameObject.SetActive( false );
	}
	public void OnFadeCompleteDestroy() {
		GameObject.Destroy( this.gameObject );
	}
}
