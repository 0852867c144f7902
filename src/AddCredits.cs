/*
 * Displays a credit total and animates additions: AddValue sets the start and target totals,
 * Update counts the text between them while enlarging the icon, and an optional Close coroutine
 * then waits two seconds and fires the Animator trigger "Next".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AddCredits : MonoBehaviour 
{
	public Text textField;
	public Image icon;
	int m_actualValue = 0;
	int m_from;
	int m_to;
	
	bool count = false;
	
	float m_speed = 1.0f; 
	float m_progress = 0.0f;
	
	bool m_closeWhenDone = false;

	public void SetValue(int credits)
	{
		textField.text = credits.ToString();
		m_actualValue = credits;
		icon.transform.localScale = Vector3.one;
	}
	
	public void AddValue(int credits, bool close)
	{
		m_speed = 0.5f;
		m_from = m_actualValue;
		m_to = m_from + credits;
		// The stored total jumps at once, so a second AddValue during a count starts from the new
		// total.
		m_actualValue += credits;
		m_progress = 0.0f;
		m_closeWhenDone = close;
		count = true;
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	public void DebugIt()
	{
		AddValue(100, true);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (count)
		{
			m_progress = Mathf.Clamp01(m_progress + Time.deltaTime * m_speed);		
			
			textField.text = "" + Mathf.RoundToInt(Mathf.Lerp(m_from, m_to, m_progress)); 					
				
				
			float newScale = 1.0f + (m_progress*0.6f);
			icon.transform.localScale = new Vector3(newScale, newScale, 1.0f);
			
			// Speed rises by 0.5 every frame, so the count accelerates; when adding 100 to 200,
			// progress 0.5 shows 250 and the icon scale is 1.3.
			m_speed = m_speed + 0.5f;
						
			// this it
			if (m_progress == 1.0f)
			{
				count = false;
				
				if (m_closeWhenDone)
					StartCoroutine(Close());				
			}
		}
	}

	IEnumerator Close()
	{
		// delay
		yield return new WaitForSeconds(2);
		
		Animator anim = GetComponent<Animator>();
		anim.SetTrigger("Next");
	}
	
	public void HideDialog()
	{
		this.gameObject.SetActive(false);
	}
}
