/*
 * Plays the countdown beep and go sounds, and when done calls GameManager.Go and deactivates its
 * own object.
 */
using UnityEngine;

public class Countdown : MonoBehaviour {

    public void OnDoneCountdown()
    {
        NUSingletonMonoBehaviour<GameManager>.Instance.Go();
        gameObject.SetActive(false);
    }

    public void Beep()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxCountDownBeep");
    }

    public void Go()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxGo", 1.0f, 50, 1.0f);
    }
}
