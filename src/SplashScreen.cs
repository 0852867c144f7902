/*
 * Splash that plays once per run; once its animation completes, later instances hide themselves at
 * Start.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {

	private static bool mPlayedOnce = false;

	void Start()
	{
		if ( mPlayedOnce )
		{
			this.gameObject.SetActive( false );
		}
	}

	public void OnAnimationComplete()
	{
		mPlayedOnce = true;
	}
}
