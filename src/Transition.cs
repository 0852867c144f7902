/*
 * Plays a gear sound when enabled and, when its fade-out ends, switches the grandparent MainMenu
 * to the MODE screen.
 */
using UnityEngine;

public class Transition : MonoBehaviour {
		
	void OnEnable()
	{
		SoundManager.Instance.Play("Audio/UI/sfxGearTransition", 1.0f, 1, 1000f);
	}	

	public void OnFadeOut()
	{
		MainMenu parent = transform.parent.parent.GetComponent<MainMenu>();
		parent.SetActiveScreen(MainMenu.eMenuScreens.MODE);
	}
}
