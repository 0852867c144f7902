using UnityEngine;
using System.Collections.Generic;

//--------------------
// GameBootstrap. Kicks off the game on boot.
public class GameBootstrap : MonoBehaviour
{
	public List<Collider>	LapColliders;	// All the lap colliders within this track.

	// Awake. This is done before Start.
	void Awake()
	{
	}

	//--------------------
	// Start game.
	void Start()
	{
		// Listener cleanup runs before GameStart.
		SoundManager.RemoveExtraAudioListeners( Camera.main.gameObject );

		NUSingletonMonoBehaviour<GameManager>.Instance.GameStart();
	}
}
