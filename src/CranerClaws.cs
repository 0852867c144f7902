/*
 * Poses the claws by scrubbing a frozen Animator's close state, easing its normalized time toward
 * closeAmount each frame; SetCloseAmount retargets the pose and its easing speed.
 */
using UnityEngine;

public class CranerClaws : MonoBehaviour 
{
	public float closeAmount = 0.5f;
	Animator anim;
	float currentAmount;
	bool lerping = true;
	float m_speed = 5;

	// Use this for initialization
	void Awake () 
	{
		anim = GetComponent<Animator>();
	}

	void Start()
	{
		anim.speed = 0;
	}
	
	void Update () 
	{
		if (lerping)
		{
			currentAmount = Mathf.Lerp(currentAmount, closeAmount, m_speed * Time.deltaTime);
			anim.Play("close", 0, currentAmount);
			if (Mathf.Abs(closeAmount - currentAmount) < 0.02f)
			{
				lerping = false;
			}
		}
	}

	public void SetCloseAmount(float oa, float speed)
	{
		closeAmount = oa;
		lerping = true;
		m_speed = speed;
	}
}
