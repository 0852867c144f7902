using UnityEngine;

public class SkidMarks : MonoBehaviour {
    public WheelCollider CorrespondingCollider; // the wheel collider that will be emitting the skid marks
    public GameObject skidMarkPrefab; // game object with projector on it that will represent our tiretrack texture
    bool m_bReset = false;

    public void Update()
    {
        WheelHit hit;
        // Hysteresis: a mark starts when sideways slip exceeds 0.9 and ends only at 0.75 or below.
        // Slip between the two keeps the current state, so trails do not start and stop every
        // frame.
        CorrespondingCollider.GetGroundHit(out hit);

        //slip is how much the wheel is sliding across the ground instead of rolling
        if (Mathf.Abs(hit.sidewaysSlip) > 0.9)
        {
            // Lifted 0.05 along the ground normal so the mark sits just above the surface.
            skidMarkPrefab.transform.position = hit.point + hit.normal * 0.05f;
            skidMarkPrefab.transform.rotation = Quaternion.LookRotation(hit.normal);

            float angle = Vector3.Angle(transform.root.forward, skidMarkPrefab.transform.right);

            float sign = Vector3.Dot(transform.root.right, skidMarkPrefab.transform.right);
            if (sign < 0)
            {
                // Rolls about the normal by the signed angle so the mark follows the kart's
                // heading.
                skidMarkPrefab.transform.Rotate(0, 0, angle);
            }
            else
            {
                skidMarkPrefab.transform.Rotate(0, 0, -angle);
            }

            // m_bReset makes NewTrail run once per skid, not once per frame.
            if(!m_bReset)
            {
                TrailEmitter trail = skidMarkPrefab.GetComponent<TrailEmitter>();
                if (trail)
                {
                    trail.NewTrail();
                }
                m_bReset = true;
            }
        } else if(Mathf.Abs(hit.sidewaysSlip) <= 0.75 && m_bReset)
        {
            TrailEmitter trail = skidMarkPrefab.GetComponent<TrailEmitter>();
            if (trail)
            {
                trail.EndTrail();
            }
            m_bReset = false;
        }
    }
}
