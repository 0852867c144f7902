using System;
using UnityEngine;

//main class of the Flurry binding
public class Flurry : NUSingleton<Flurry>
{
	//initializes the Flurry client to track events
	static void Flurry_Init(string appid) {
		// Each call builds a fresh handle to the Java FlurryAgent class and passes the current
		// Unity activity, so it only works on Android.
		AndroidJavaClass flurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic < AndroidJavaObject > ("currentActivity")) {
				flurryAgent.CallStatic("init", jo, appid);
			}
		}
	}
	
	/// <summary>
	/// Starts a Flurry session for the current activity; pair it with Flurry_Complete, which ends
	/// that session.
	/// </summary>
	static void Flurry_Initialize(string appid) {
		AndroidJavaClass flurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic < AndroidJavaObject > ("currentActivity")) {
				flurryAgent.CallStatic("onStartSession", jo, appid);
			}
		}
	}
	
	/// <summary>
	/// Ends the session started by Flurry_Initialize, again keyed on the current activity.
	/// </summary>
	static void Flurry_Complete() {
		AndroidJavaClass flurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject jo = jc.GetStatic < AndroidJavaObject > ("currentActivity")) {
				flurryAgent.CallStatic("onEndSession", jo);
			}
		}
	}
	
	
	//track an event with the current timestamp
	static void Flurry_LogEvent(string event_name) {
		AndroidJavaClass flurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
		
		// Only the event name is sent here; Flurry stamps the time itself.
		flurryAgent.CallStatic<AndroidJavaObject>("logEvent", event_name);
	}
	
	//log an event that has optional parameters
	static void Flurry_LogEventWithValue(string event_name, string value) {
		AndroidJavaClass flurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
		
		// The map holds a single entry whose key is the event name itself and whose value is the
		// given string.
		using (AndroidJavaObject map = new AndroidJavaObject("java.util.HashMap", new object[0])) {
			// Call `put` via the JNI instead of using helper classes to avoid:
			// 		"JNI: Init'd AndroidJavaObject with null ptr!"
			IntPtr putMethod = AndroidJNIHelper.GetMethodID(map.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			object[] args = new object[2];
			
			using (AndroidJavaObject keyO = new AndroidJavaObject("java.lang.String", event_name))
			{
				using (AndroidJavaObject valueO = new AndroidJavaObject("java.lang.String", value))
				{
					args[0] = keyO;
					args[1] = valueO;
					AndroidJNI.CallObjectMethod(map.GetRawObject(), putMethod, AndroidJNIHelper.CreateJNIArgArray(args));
				}
			}
			
			// The map is passed while still inside its using block, so the Java object is alive
			// for the call.
			flurryAgent.CallStatic<AndroidJavaObject>("logEvent", event_name, map);
		}
	}
	
	//initializes the Flurry client to track events
	public void Init(string appid) {
		// Init configures the agent; Initialize and Complete open and close a session, so Init
		// should run first.
		Flurry_Init(appid);
	}

	public void Initialize(string appid) {
		Flurry_Initialize(appid);
	}
	
	//track an event with the current timestamp
	public void LogEvent(string event_name) {
		Flurry_LogEvent(event_name);
	}
	
	//log an event that has optional parameters
	public void LogEventWithValue(string event_name, string value) {
		Flurry_LogEventWithValue(event_name, value);
	}

	public void Complete()
	{
		Flurry_Complete();
	}
}
