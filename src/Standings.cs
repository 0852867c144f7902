/*
 * Final cup podium scene. Awake dismisses the loading screen, starts repeating confetti, schedules
 * the main-menu button to appear after three seconds, and places character prefabs for the top
 * three cup entries on the podiums. Under auto play it returns to the main menu after four
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Standings : MonoBehaviour
{
	public Transform podium1;
	public Transform podium2;
	public Transform podium3;

	public Transform MenuButton;
	public List<Transform> Particles;

	private CupManager.PlayerPoints first;
	private CupManager.PlayerPoints second;
	private CupManager.PlayerPoints third;

	void Awake()
	{
        if (Globals.g_autoPlay)
        {
            Invoke("AutoPlay", 4f);
        }

		SoundManager.Instance.StopAllLooping();

		LevelLoader.Instance.DismissLoadingScreen();
		Invoke("TriggerMainMenuButton", 3);

		StartCoroutine("ParticleCannons");

		first = CupManager.Instance.GetEntryAtRank(1);
		second = CupManager.Instance.GetEntryAtRank(2);
		third = CupManager.Instance.GetEntryAtRank(3);

		SoundManager.Instance.Play("Audio/VO/Congratulations", 1f, 50, 1f);

		// With no first-place driver, three fixed characters fill the podium and the early return
		// also skips reapplying the mute settings and the celebration music.
		if (first.driver == null)
		{
			// error, get to default case
			PlaceCharacter("Characters/Jack", podium1);
			PlaceCharacter("Characters/Max", podium2);
			PlaceCharacter("Characters/BigRig", podium3);
			return;
		}

		// Driver names double as resource paths, so driver "Max" loads "Characters/Max".
		string driver = "Characters/" + first.driver;
		PlaceCharacter(driver, podium1);
		if (second.active)
		{
			string driver2 = "Characters/" + second.driver;
			PlaceCharacter(driver2, podium2);
		}
		if (third.active)
		{
			string driver3 = "Characters/" + third.driver;
			PlaceCharacter(driver3, podium3);
		}

		Globals.MuteMusic(Globals.g_muteMusic);
		Globals.MuteSound(Globals.g_muteSFX);

		SoundManager.Instance.Play("Audio/Music/sfxCelebration");
	}

    private void AutoPlay()
    {
        OnMainMenuPressed();
    }

	private IEnumerator ParticleCannons()
	{
		while (true)
		{
			SoundManager.Instance.Play("Audio/UI/sfxConfetti", UnityEngine.Random.Range(0.93f, 1.08f));
			// The first pass activates each inactive confetti object; each pass after that, four
			// seconds apart, asks its ConfettiGun to emit again.
			foreach (Transform t in Particles)
			{
				if (!t.gameObject.activeSelf)
				{
					t.gameObject.SetActive(true);
				}
				else
				{
					t.GetComponent<ConfettiGun>().GenerateEmitters();
				}
			}

			yield return new WaitForSeconds(4f);
		}
	}

	public void TriggerMainMenuButton()
	{
		SoundManager.Instance.Play("Audio/UI/sfxMenuOpen");
		MenuButton.GetComponent<Animator>().SetTrigger("Show");
	}

	private void PlaceCharacter(string name, Transform loc)
	{
		UnityEngine.Object prefab = Resources.Load(name);
		GameObject instantiated = (GameObject)Instantiate(prefab);

		if (instantiated)
		{
			instantiated.transform.position = loc.position;
			instantiated.transform.rotation = loc.rotation;
			// Each character prefab needs a Projector among its children, which is switched off on
			// the podium.
			instantiated.GetComponentInChildren<Projector>().enabled = false;
		}
	}

	public void OnMainMenuPressed()
	{
		GameManager.Instance.LevelCleanup();
		SoundManager.Instance.Play("Audio/UI/ButtonClick");
		LevelLoader.Instance.LoadLevel("MainMenu", "GlobalUI");
	}
}
