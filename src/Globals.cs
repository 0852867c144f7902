using UnityEngine;
#if NETFX_CORE
using Windows.Storage;
#endif

public class Globals : MonoBehaviour
{
	public static bool g_autoPlay;

	// controls
	public static bool g_muteMusic;
	public static bool g_muteSFX;
	public static bool g_bInForceField;
	
	// physics collision layers
	public const int LAYER_UI = 7;
	public const int LAYER_TRACK = 8;
	
	public enum eGAMEMODE
	{
		TIMETRIAL,
		RACE,
		NONE
	}
	
	// State
	private static float g_gameTimeScale = 1.0f;
	private static float g_pauseTimeScale = 1.0f;
	
	// Point awards
	public static int PLACED_1_COINS = 20;
	public static int PLACED_2_COINS = 15;
	public static int PLACED_3_COINS = 10;
	
	public static int GetRankPoints(int rank)
	{
		int[] points = new int[] {15, 12, 10, 9, 8, 7, 6 };
		return points[rank];
	}
	
	public static void Pause(bool on)
	{
		if (on)
			g_pauseTimeScale = 0.0f;
		else
			g_pauseTimeScale = 1.0f;
		
		Time.timeScale = g_gameTimeScale*g_pauseTimeScale;
	}
	
	public static void MuteMusic(bool mute)
	{
		foreach (Camera c in FindObjectsOfType<Camera>())
		{
			foreach (AudioSource a in c.gameObject.GetComponents<AudioSource>())
			{
				if (mute)
					a.mute = true;
				else
					a.mute = false;
			}
		}
		g_muteMusic = mute;
	}
	
	public static void MuteSound(bool mute)
	{
		SoundManager.Instance.Pause(mute);
		foreach (IVVisual v in FindObjectsOfType<IVVisual>())
		{
			foreach (AudioSource a in v.gameObject.GetComponents<AudioSource>())
			{
				if (mute)
					a.mute = true;
				else
					a.mute = false;
			}
		}
		g_muteSFX = mute;
	}
}
