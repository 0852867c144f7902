/*
 * Spawns a hidden copy of a points popup under a parent and sets its text to "+points"; after the
 * given delay, Go plays a coin sound and shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AwardFader : MonoBehaviour 
{
	public Text Points;
	
	public void Award(int points, float delay)
	{
		Points.text = "+" + points;
		this.Invoke("Go", delay);
	}
	
	public void Go ()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxCoinAdd");
		this.gameObject.SetActive (true);
	}
	
	public static void InstantiateIt(float delay, GameObject prefab, Transform parent, int points)
	{
		GameObject copy = (GameObject)Instantiate(prefab);
		
		copy.transform.SetParent(parent);
		copy.transform.localPosition = Vector3.zero;
			
		// The copy stays inactive until Go runs.
		copy.SetActive(false);
		
		AwardFader fader = copy.GetComponent<AwardFader>();
		fader.Award(points, delay);
	}
}
