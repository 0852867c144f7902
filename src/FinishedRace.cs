/*
 * Hides both end-of-race objects on Awake. OnDone shows the one matching the mode saved under the
 * "Mode" PlayerPrefs key, then deactivates itself; other modes show neither.
 */
using UnityEngine;

public class FinishedRace : MonoBehaviour {

	public GameObject OnDoneCupRace;
	public GameObject OnDoneTimeTrial;

	// Use this for initialization
	void Awake() {
		OnDoneCupRace.SetActive(false);
		OnDoneTimeTrial.SetActive(false);
	}
	public void OnDone() {
		Globals.eGAMEMODE mode = (Globals.eGAMEMODE)PlayerPrefs.GetInt( "Mode" );
		Debug.Log( mode + "  " + PlayerPrefs.GetInt("Mode") );
		if( mode == Globals.eGAMEMODE.RACE ) {
			OnDoneCupRace.SetActive(true);
		}
		else if( mode == Globals.eGAMEMODE.TIMETRIAL ) {
			OnDoneTimeTrial.SetActive(true);
		}
		
		this.gameObject.SetActive(false);
	}
}
