/*
 * Starts the MATBinding SDK in Awake and measures a session then and each time the app resumes.
 */
using UnityEngine;
using MATSDK;


public class MatScript : MonoBehaviour {
	void Awake() {
		MATBinding.Init("YOUR_ADVERTISER_ID", "YOUR_CONVERSION_KEY");
		MATBinding.MeasureSession();
	}

	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus == false)
			MATBinding.MeasureSession();
	}
}
