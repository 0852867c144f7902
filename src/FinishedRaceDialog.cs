/*
 * Turns on the particles and the finished display each time this object is enabled.
 */
using UnityEngine;

public class FinishedRaceDialog : MonoBehaviour {

	public GameObject particles;
	public bool  IsRecord;
	public GameObject FinishedDisplay;
	void OnEnable() {
		particles.SetActive(true);
		FinishedDisplay.SetActive(true);
	}
}
