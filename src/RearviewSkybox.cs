using UnityEngine;


public class RearviewSkybox : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Copies the main camera's skybox so the rear view matches it.
        GetComponent<Skybox>().material = Camera.main.GetComponent<Skybox>().material;
	}
}
