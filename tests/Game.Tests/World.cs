using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh device: an empty world, PlayerPrefs, billing and cloud, and the
/// game's static settings back to their start values.
/// </summary>
public abstract class World : IDisposable
{
	protected World()
	{
		Host.Reset();
		Unibiller.Reset();
		CloudKeyValueStore.Clear();
		UnityEngine.Random.seed = 1;
		Globals.g_autoPlay = false;
		Globals.g_muteMusic = false;
		Globals.g_muteSFX = false;
		Globals.g_bInForceField = false;
	}

	/// <summary>A sound asset registered as a blank clip, so the channels that play it can be found.</summary>
	protected static AudioClip Clip(string path, float length = 1)
	{
		AudioClip clip = new AudioClip { name = path, length = length };
		Host.RegisterAsset(path, clip);
		return clip;
	}

	/// <summary>The SoundManager channels playing this clip.</summary>
	protected static List<AudioSource> Playing(AudioClip clip)
	{
		return new List<AudioSource>(SoundManager.Instance.gameObject.GetComponents<AudioSource>()).FindAll(a => a.clip == clip && a.isPlaying);
	}

	public void Dispose()
	{
		string errors = string.Join("\n", Host.log.FindAll(l => l.StartsWith("Exception")));
		Assert.True(errors.Length == 0, errors);
	}
}

public abstract class BootWorld : World
{
	/// <summary>Frames of the engine with the loading animator played as its controller would.</summary>
	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Step();
			Scenes.PlayLoadingAnimator();
		}
	}

	protected static bool LoadingScreenUp
	{
		get { return GameObject.Find("LoadingRoot") != null; }
	}
}
