/*
 * Sets up comScore's Android analytics library when the component wakes, using two strings set on
 * the component. It then reports each move of the app between foreground and background, driven by
 * Unity's pause callback. Every static method creates its own JNI handles for the comScore class
 * and for UnityPlayer. Initialize passes the current activity as the app context and then sets the
 * customer C2 and the publisher secret.
 */
using UnityEngine;

public class ComScore : MonoBehaviour {

	//Customer Configuration
	public string customerC2;
	public string publisherSecret;

	// Use this for initialization
	void Awake () {
		Initialize(customerC2, publisherSecret);
	}
	
	/// <summary>
	/// Unity passes true when the app is paused and sent to the background, and false when it
	/// resumes.
	/// </summary>
	void OnApplicationPause(bool pauseStatus){
		if(pauseStatus){
			ExitForeground();
		}else{
			EnterForeground ();
		}
	}

	public static void Initialize(string customerC2, string publishedSecret)
	{
		Debug.Log ("Initializing ComScore Android Plugin");
		var ComScore_AnalyticsManager = new UnityEngine.AndroidJavaClass("com.comscore.analytics.comScore");
		using(var up = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(var activity = up.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
			{
				// The app context is set first, followed by the two identifying strings.
				ComScore_AnalyticsManager.CallStatic ("setAppContext", activity);
				ComScore_AnalyticsManager.CallStatic ("setCustomerC2", customerC2);
				ComScore_AnalyticsManager.CallStatic ("setPublisherSecret", publishedSecret);
			}
		}
	}

	public static void EnterForeground()
	{
		var ComScore_AnalyticsManager = new UnityEngine.AndroidJavaClass("com.comscore.analytics.comScore");
		using(var up = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(var activity = up.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
			{
				ComScore_AnalyticsManager.CallStatic ("onEnterForeground");
			}
		}
	}

	public static void ExitForeground ()
	{
		var ComScore_AnalyticsManager = new UnityEngine.AndroidJavaClass("com.comscore.analytics.comScore");
		using(var up = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(var activity = up.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
			{
				ComScore_AnalyticsManager.CallStatic ("onExitForeground");
			}
		}
	}
}
