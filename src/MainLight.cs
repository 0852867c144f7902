/*
 * Marker component; IVVisual locates it to aim vehicle shadows away from its forward axis.
 */
using UnityEngine;

public class MainLight : MonoBehaviour 
{
	void Start () 
	{
		
	}
	
	

    void Update()
    {
        
    }
}
