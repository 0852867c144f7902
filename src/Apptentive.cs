/// <summary>
/// Forwards Apptentive calls from Unity to the Android Apptentive SDK class over JNI, handing it
/// Unity's current activity. Both public methods go through a private helper. Each helper builds
/// fresh Java class handles for the SDK and for UnityPlayer, reads the static currentActivity field
/// and calls a static SDK method with that activity. None of these methods keeps state between
/// calls.
/// </summary>
public class Apptentive : NUSingletonMonoBehaviour<Apptentive>
{
        #region Apptentive Native Interface

    public static void Initialize(string appid)
    {
    	Apptentive_Initialize (appid);
	}

	public static void Engage(string event_name)
	{
		Apptentive_Engage (event_name);
	}

    #endregion

    #region Apptentive Internal

	static void Apptentive_Initialize (string app_api_key)
	{

		var ApptentiveUnityPlugin = new UnityEngine.AndroidJavaClass("com.apptentive.android.sdk.Apptentive");
		using(var up = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			// The activity reference is released when the using block ends, just after the SDK
			// call returns.
			using(var activity = up.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
			{
				ApptentiveUnityPlugin.CallStatic ("onStart", activity);
			}
		}
	}

	static void Apptentive_Engage (string event_name)
	{
		var ApptentiveUnityPlugin = new UnityEngine.AndroidJavaClass("com.apptentive.android.sdk.Apptentive");
		using(var up = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(var activity = up.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
			{
				// The SDK's engage takes the activity and the event name as its two arguments and
				// returns a boolean.
				bool hasInteractions = ApptentiveUnityPlugin.CallStatic<bool>("engage", new object[]{activity, event_name});
			}
		}
	}

    #endregion
}
