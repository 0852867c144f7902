/*
 * Spawns star particles at its own position, at a per-second rate read from an animation curve
 * over elapsed time. Each star gets a random direction, a speed between 2 and 4, and this
 * component's billboard camera.
 */
using UnityEngine;

public class StarParticleExplosion : MonoBehaviour 
{
	public GameObject ParticleMesh;
	public AnimationCurve EmissionRate;
	public Camera BillboardCamera;

	private float mProgress;
	private float mRemainder;

	//--------------------------------------------------------------------------------//

	void Start()
	{
		UnityEngine.Random.seed = (int)(Time.time*3000);
	}

	void Update()
	{
		mProgress += Time.deltaTime;

		float windCurve = EmissionRate.Evaluate(mProgress);

		float count = Time.deltaTime*windCurve;
		count += mRemainder;

		// Fractional stars carry over between frames: at rate 30 and a 0.02 s frame, count is 0.6,
		// so nothing spawns; the next frame reaches 1.2, spawning one and keeping 0.2.
		mRemainder = count % 1f;
		int total = Mathf.FloorToInt (count);

		if (total > 0)
		{
			for (int index=0; index < total; ++index)
			{
				GameObject star = Instantiate(ParticleMesh) as GameObject;
				StarTrailParticle particle = star.GetComponent<StarTrailParticle>();
				
				star.transform.position = transform.position;

                Vector3 direction = UnityEngine.Random.onUnitSphere;
                star.transform.rotation = Quaternion.LookRotation(direction, direction);

				particle.Speed = UnityEngine.Random.Range (2f, 4f);

				BillboardQuad bbQuad = star.GetComponentInChildren<BillboardQuad>();
				bbQuad.m_Cam = BillboardCamera;
			}
		}
	}
}
