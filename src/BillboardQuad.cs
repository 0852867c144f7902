using UnityEngine;

public class BillboardQuad : MonoBehaviour {

    public Camera m_Cam;

	// Use this for initialization
	void Start () {

        if (m_Cam == null)
        {
		    m_Cam = Camera.main;
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Looking at a point at the quad's own height keeps it upright and turns it only around Y.
	    Vector3 pos = m_Cam.transform.position;
	    pos.y = transform.position.y;
        transform.LookAt(pos);
	    // LookAt points local +Z at the camera; the 180 turn shows the quad's front face instead.
	    transform.Rotate(0,180,0);
	}
}
