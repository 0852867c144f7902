/*
 * Deactivates its GameObject duration seconds after Start runs, via Invoke.
 */
using UnityEngine;

public class DisableObject : MonoBehaviour 
{
    public float duration;
	// Use this for initialization
	void Start () 
    {
        Invoke("Disable", duration);
	}
	
	void Disable () 
    {
        gameObject.SetActive(false);
	}
}
