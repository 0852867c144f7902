/*
 * Moves one star along its forward direction with a growing downward pull, spins its Spinner at a
 * random rate within ±SpinSpeed, and destroys itself after Life seconds.
 */
using UnityEngine;

public class StarTrailParticle : MonoBehaviour
{
	public GameObject Spinner;
	public float Life = 1;
	public float Speed = 1;
	public float SpinSpeed = 5f;
	
	private Rigidbody mRigid;
	private float mSpinSpeed = 5f;

	private float pullDown = 0f;

	//--------------------------------------------------------------------------------//

	void Start()
	{
		mSpinSpeed = UnityEngine.Random.Range(-SpinSpeed, SpinSpeed);
	}

	void Update()
	{
		SpinSpinner();
		MoveStar();

		Life -= Time.deltaTime;

		if (Life <= 0)
		{
			Destroy(this.gameObject);
		}
	}

	//--------------------------------------------------------------------------------//

	private void MoveStar()
	{
		Vector3 pos = transform.position;

		Vector3 vel = transform.rotation * Vector3.forward * Speed;

		// The pull grows by 0.1 per frame rather than per second, so after 60 frames it adds 6
		// units per second downward.
		pullDown += 0.1f;
		vel += Vector3.down * pullDown;

		pos += vel * Time.deltaTime;

		transform.position = pos;
	}

	private void SpinSpinner()
	{
		Spinner.transform.Rotate(new Vector3(0f, 0f, mSpinSpeed * Time.deltaTime));
	}
}
