/*
 * Trigger volume that acts when a human PlayerCharacter enters: it fires the coaster's Collapse
 * animation if the coaster has an Animator, enables its Particles child, and destroys itself so
 * this runs only once.
 */
using UnityEngine;

public class CoasterBehavior : MonoBehaviour 
{
	public GameObject coaster;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider c)
	{
		if(c.gameObject.GetComponent<PlayerCharacter>() != null && c.gameObject.GetComponent<PlayerCharacter>().IsHuman())
		{
			if(coaster.GetComponent<Animator>() != null)
			{
				coaster.GetComponent<Animator>().SetTrigger("Collapse");
			}
			coaster.transform.FindChild("Particles").gameObject.SetActive(true);
			Destroy(gameObject);
		}
	}
}
