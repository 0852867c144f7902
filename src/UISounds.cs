/*
 * Offers two public methods that each play one fixed UI sound through the SoundManager.
 */
using UnityEngine;

public class UISounds : MonoBehaviour {

	public void PlayTitleSound()
	{
		SoundManager.Instance.Play("Audio/UI/sfxTitleScreen");
	}
	
	public void PlayZoomSound()
	{
		SoundManager.Instance.Play("Audio/UI/sfxZoom");
	}
}
