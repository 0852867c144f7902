using UnityEngine;

public class BarrierBlink : MonoBehaviour {
	public Vector2 Offset = new Vector2(-0.235f, 0);
	public float BlinkRate = 1.0f;
	float mCounter= 0.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Toggles the texture offset between zero and Offset every BlinkRate seconds; the first
	    // swap happens on the first frame.
	    if (mCounter <= 0)
	    {
	        mCounter = BlinkRate;
	        Vector2 o = renderer.material.mainTextureOffset;
            renderer.material.mainTextureOffset = o==Offset?Vector2.zero:Offset;
	    }

	    mCounter -= Time.deltaTime;
	}

}
