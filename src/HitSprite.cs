/*
 * Shows a sprite that faces the camera, fading and resizing over a set lifetime before destroying
 * itself. The first Configure overload uses a duration of 0.5 and a speed of 2. Each frame, the
 * ratio of remaining to original lifetime sets alpha and blends the scale from 3 toward the
 * configured scale. For example, with scale 4 halfway through, alpha is 0.5 and scale is 3.5. When
 * lifetime reaches zero or below, including a duration of 0, the object is destroyed.
 */
using UnityEngine;

public class HitSprite : MonoBehaviour 
{
	private float lifeTime = 2.0f;
	private float originalLifetime = 2.0f;
	
	private float m_speed = 0.0f;
	private float m_scale = 4.0f;
	
	private SpriteRenderer spriteRenderer;
	
	public void Awake() { spriteRenderer = gameObject.GetComponent<SpriteRenderer>(); }
	
	public void Configure(float scale, Vector3 pos)
	{
		Configure(scale, pos, 0.5f, 2.0f);
	}
	
	public void Configure(float scale, Vector3 pos, float duration)
	{
		Configure(scale, pos, duration, 2.0f);
	}
	
	public void Configure(float scale, Vector3 pos, float duration, float speed)
	{
		lifeTime = duration;
		originalLifetime = lifeTime;
		m_speed = speed;
		m_scale = scale;
		gameObject.transform.position = pos;
		gameObject.transform.rotation = Camera.main.transform.localRotation;
	}
	
	// Update is called once per frame
	void Update () 
	{
		gameObject.transform.rotation = Camera.main.transform.localRotation;
		if (lifeTime > 0)
		{
			Color c = spriteRenderer.material.color;
			spriteRenderer.material.color = new Color (c.r, c.g, c.b ,lifeTime/originalLifetime);
			gameObject.transform.localScale = Vector3.Lerp (new Vector3(m_scale, m_scale, m_scale), new Vector3(3.0f, 3.0f, 3.0f), lifeTime/originalLifetime);
			lifeTime -= Time.deltaTime;
		}
		
		if (lifeTime <= 0)
			Destroy (gameObject);
	}
}
