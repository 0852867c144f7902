/*
 * Applies the inspector ambient colour to the global render settings when the scene starts.
 */
using UnityEngine;

public class SceneRenderSettings : MonoBehaviour {

    public Color ambientLight;
    
	void Start () {
        RenderSettings.ambientLight = ambientLight;
	}
}
