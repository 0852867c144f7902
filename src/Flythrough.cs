/*
 * Runs the pre-race flythrough: Play shows a title chosen from the saved game mode and starts the
 * flythrough music unless music is muted. A key press, or an outside call to OnFlythroughComplete,
 * ends it by stopping the music, hiding the title and deactivating this object, then tells the
 * GameManager 1.5 seconds later.
 */
using UnityEngine;

public class Flythrough : MonoBehaviour {
	public void Play() {
		// Shows cup title.
		Globals.eGAMEMODE mode = (Globals.eGAMEMODE)PlayerPrefs.GetInt( "Mode" );

		// Modes other than RACE and TIMETRIAL show no cup title.
		if( mode == Globals.eGAMEMODE.RACE )
		{
			// A race shows the current cup's name, track and cup.
			NUSingletonMonoBehaviour<HUD>.Instance.ShowCupTitle(	NUSingletonMonoBehaviour<CupManager>.Instance.currentCupName,
			                                                     	NUSingletonMonoBehaviour<CupManager>.Instance.currentTrackName,
			                                                     	NUSingletonMonoBehaviour<CupManager>.Instance.currentCup );
		}
		else if( mode == Globals.eGAMEMODE.TIMETRIAL )
		{
			// A time trial shows a fixed label with the track name and no cup.
			NUSingletonMonoBehaviour<HUD>.Instance.ShowCupTitle( "TIME TRIAL",
			                                                     NUSingletonMonoBehaviour<CupManager>.Instance.currentTrackName,
			                                                     CupManager.eCUP.NONE );
		}

		if (!Globals.g_muteMusic) {
			NUSingletonMonoBehaviour<SoundManager>.Instance.StartLoop("Audio/Music/FlythroughLoop",1);
		}


	}
	
	void Update(){
		if (Input.anyKeyDown) {
			OnFlythroughComplete();
		}
	}
	
	public void OnFlythroughComplete() {
		// Invoke finds the method by its name string, so renaming OnFlythroughCompleteDelay breaks
		// the delayed call.
		Invoke("OnFlythroughCompleteDelay",1.5f);

		NUSingletonMonoBehaviour<SoundManager>.Instance.StopLoop( "Audio/Music/FlythroughLoop" );
		NUSingletonMonoBehaviour<HUD>.Instance.HideCupTitle();
		this.gameObject.SetActive( false );
	}

	public void OnFlythroughCompleteDelay() {	
		NUSingletonMonoBehaviour<GameManager>.Instance.OnFlythroughComplete();
	}
}
