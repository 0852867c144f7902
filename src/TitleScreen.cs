/*
 * Drives the title menu panel, whose MainMenu sits two levels up. On enable it stops looping
 * sounds, restarts the "Fade In" animation, requests a Chartboost interstitial and plays the
 * engine sound; with the debug autoplay flag it presses Play after one second. Play and Store
 * record the next screen and trigger the menu's "Hide" animation, and OnFadeOut then switches
 * MainMenu to that screen. Settings and promotion buttons open their UI without leaving.
 */
using UnityEngine;
using UnityEngine.UI;
using ChartboostSDK;


public class TitleScreen : MonoBehaviour {
	
		
	MainMenu m_MainMenu;
	private Animator m_anim;
	
	MainMenu.eMenuScreens m_nextScreen;
	
	public void Awake()
	{
		// The MainMenu component must be on this object's grandparent.
		m_MainMenu = transform.parent.parent.GetComponent<MainMenu>();
		m_anim = gameObject.GetComponent<Animator>();
	}
	
	void Start()
	{
		//might as well get to know him
		Invoke("BotherPlayer", 1.0f);
	}
	
	public void BotherPlayer()
	{
		Apptentive.Engage("Default");
	}

	public void OnEnable()
	{		
		// auto play for debug
		if (Globals.g_autoPlay == true)
		{
			Invoke("AutoPlay", 1.0f);
		}
			
		SoundManager.Instance.StopAllLooping();

		m_anim.Play("Fade In", 0, 0);
		
		CBExternal.showInterstitial(CBLocation.MainMenu);
		
		SoundManager.Instance.Play("Audio/UI/sfxIntroEngine");

	}
	void AutoPlay()
	{
		PlayButtonPressed();
	}
	
	
	public void PlayButtonPressed()
	{
		SoundManager.Instance.Play("Audio/UI/ButtonClick");
		SoundManager.Instance.Play("Audio/UI/sfxBigZoom");
		
		m_nextScreen = MainMenu.eMenuScreens.TRANSITION;
		m_MainMenu.AnimationTrigger("Hide");
	}
	
	public void MoreGameButtonPressed()
	{
		SoundManager.Instance.Play("Audio/UI/ButtonClick");
		Debug.Log("More fun!");

		Talnoria.Xplode.PresentPromotion("StartPage", XplodePromotionLoadingCallback);
	}

	public void XplodePromotionLoadingCallback(bool isReadyToPresent, string error)
	{
		Debug.Log(error);
	}

	
	public void GameCenterButtonPressed()
	{
		SoundManager.Instance.Play("Audio/UI/ButtonClick");
	}

	public void SettingsButtonPressed()
	{
		SoundManager.Instance.Play("Audio/UI/ButtonClick");
		GlobalUI.Instance.ShowSettings();
	}

	public void StoreButtonPressed()
	{
		SoundManager.Instance.Play("Audio/UI/ButtonClick");
		StoreScreen.backMenu = MainMenu.eMenuScreens.TITLE;
		m_nextScreen = MainMenu.eMenuScreens.STORE;
		m_MainMenu.AnimationTrigger("Hide");
	}

	/// <summary>
	/// Uses whichever screen the last Play or Store press stored; it must be set before the Hide
	/// trigger starts the fade-out that ends here.
	/// </summary>
	public void OnFadeOut()
	{
		m_MainMenu.SetActiveScreen(m_nextScreen);
	}
};
