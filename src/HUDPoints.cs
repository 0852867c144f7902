/*
 * Sets a floating score's text, colour, animation speed and the parent's uniform scale, then
 * destroys the parent when OnAnimationDone runs; it expects a child named "Text" with a Text
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDPoints : MonoBehaviour {

	private Text m_score;

	void Awake() {
		m_score = transform.Find( "Text" ).GetComponent<Text>();
	}
	public void SetPoints( string score, Color c, float speed, float scale ) {
		if ( m_score ) {
			m_score.text = score;
			m_score.color = c;

			GetComponent<Animator>().speed = speed;
			transform.parent.localScale = new Vector3( scale, scale, scale );
		}
	}
	// Called by Animator at end of animation
	public void OnAnimationDone() {
		Destroy( transform.parent.gameObject );
	}
}
