/*
 * Loads the MainMenu and GlobalUI levels as soon as this object awakes.
 */
using UnityEngine;

public class FirstLoad : MonoBehaviour
{
	void Awake()
	{
		NUSingletonMonoBehaviour<LevelLoader>.Instance.LoadLevel( "MainMenu", "GlobalUI" );
	}
}
