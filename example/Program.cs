using System;
using UnityEngine;

/// <summary>
/// The start: plays the host's part of a boot on the stand-in engine (the boot scene, the levels
/// it loads, the loading animator) and prints what the game did. The game's own log and the SDK
/// stand-ins' calls print as they happen.
/// </summary>
class Program
{
	static void Main()
	{
		Host.Reset();
		Scenes.RegisterBootLevels();
		Scenes.Boot();
		int levels = 0;
		bool screenUp = false;
		for (int frame = 1; frame <= 90; frame++)
		{
			Host.Step();
			Scenes.PlayLoadingAnimator();
			for (; levels < Host.levelsLoaded.Count; levels++)
				Console.WriteLine("== frame " + frame + ": level loaded: " + Host.levelsLoaded[levels]);
			GameObject root = GameObject.Find("LoadingRoot");
			bool up = root != null && root.GetComponent<LoadScreen>().GetVisibility() == 1;
			if (up != screenUp)
				Console.WriteLine("== frame " + frame + ": loading screen " + (up ? "fully shown" : "gone"));
			screenUp = up;
		}
		foreach (string screen in new[] { "TitleScreen", "Transition", "ModeSelect" })
			if (GameObject.Find("MainMenu/Foreground Canvas/" + screen) != null)
				Console.WriteLine("== active menu screen: " + screen);
	}
}
