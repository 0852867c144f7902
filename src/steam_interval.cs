/*
 * Turns a particle system's emission on and off at random intervals, starting with it off.
 */
using UnityEngine;
using System.Collections;

public class steam_interval : MonoBehaviour {
	ParticleSystem particles;
	bool state=false;
	// Use this for initialization
	void Awake () {
		particles = (ParticleSystem)GetComponent(typeof(ParticleSystem));
		particles.enableEmission = state;
		StartCoroutine("ShowSteam");

	}
	
	void Start () {
			
	}

	void Update () {
	
	}
	/// <summary>
	/// Each run waits 2 to 8 seconds, flips emission and then starts itself again by name, so the
	/// cycle runs on with no end of its own.
	/// </summary>
	IEnumerator ShowSteam(){
		yield return new WaitForSeconds(Random.Range(2f,8f));
		Debug.Log("show steam");
		if(state == false)state = true;
		else state = false;
		particles.enableEmission = state;
		StartCoroutine("ShowSteam");
	}
}
