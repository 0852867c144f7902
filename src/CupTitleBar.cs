/*
 * Shows one trophy and one background emitter for a cup. NONE activates the last trophy and
 * emitter 1; any other cup activates the trophy at its enum value and emitter 0, so Trophies must
 * follow eCUP order. OnStartFadeOut advances an active trophy animator, and OnComplete hides the
 * bar and the display.
 */
using UnityEngine;
using UnityEngine.UI;

public class CupTitleBar : MonoBehaviour {

	public Text			CupTitle;
	public Text			TrackTitle;

	public GameObject	CupTrophyDisplay;

	public GameObject[] Trophies;
	public GameObject[] Emitters;

	public void SetTrophy(CupManager.eCUP cup) {
		if( cup == CupManager.eCUP.NONE ) {
			CupTrophyDisplay.SetActive(true);
			for( int i = 0; i < Trophies.Length; ++i ) {
				bool on = ( i == Trophies.Length-1 );
				Trophies[i].SetActive(on);
			}
			BackgroundParticleEmitter(1);
		}
		else {
			CupTrophyDisplay.SetActive(true);
			for( int i = 0; i < Trophies.Length; ++i ) {
				bool on = ( i == (int)cup );
				Trophies[i].SetActive(on);
			}
			BackgroundParticleEmitter(0);
		}


	}
	/// <summary>
	/// Activates only the emitter at index num; an out-of-range num turns all of them off.
	/// </summary>
	void BackgroundParticleEmitter(int num) {

		for( int i = 0; i < Emitters.Length; ++i ) {
			Emitters[i].SetActive( i == num );
		}
	}
	public void OnStartFadeOut() {
		Animator anim = CupTrophyDisplay.GetComponent<Animator>();
		if( anim.gameObject.activeSelf) {
			anim.SetTrigger("Next");
		}

		
	}
	public void OnComplete() {
		this.gameObject.SetActive(false);
		CupTrophyDisplay.SetActive(false);
	}
}
