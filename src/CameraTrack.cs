/*
 * Moves Camera.main around a CameraTarget each LateUpdate, in one of five modes chosen by
 * CameraMode. SetTarget derives height, distance and look offset from the target's offsets and
 * seeds PosTarget, the camera's offset from the target, which the modes then turn about the
 * vertical axis. FOLLOW adds touch steering, pitch tilt and shake; SLIP uses the smoothed steer;
 * SPIN orbits at a steady rate; FACE swings the camera in front of the target. Each frame the
 * field of view also eases toward targetDOF, unless Override has switched the whole update off.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraTrack : MonoBehaviour
{
    public enum eCameraMode
    {
        FOLLOW,
        SIMPLEFOLLOW,
        SLIP,
        SPIN,
        FACE
    }
    public CameraTarget target;
    public float height;
    public float distance;
    public Vector3 LookOffset;
    public Vector3 PosTarget;
    public float targetDOF = 50;
    bool m_Override = false;

    float CameraSpeed = 500;
    public eCameraMode CameraMode = eCameraMode.FOLLOW;
    bool pitchMod = true;

    float m_smoothedSteer = 0;
    float distanceFactor = 1.4f;
    public float heightFactor = 1.3f;
    float offsetFactor = 1.2f;

    float m_fCameraShake = 0;

    public void SetTarget(CameraTarget t)
    {
        target = t;
        // An offset of (0,2,5) gives height 2.6, distance 7 and PosTarget (0,2.6,-7).
        height = t.offset.y * heightFactor;
        distance = t.offset.z * distanceFactor;
        LookOffset = t.lookOffset * offsetFactor;

        PosTarget = new Vector3(0, height, -distance);

        Vector3 op = new Vector3(PosTarget.x, 0, PosTarget.z);
        op.Normalize();
        // dp compares the horizontal offset with the target's back: a target facing +z gives dp=1
        // and no turn, while one facing -z gives dp=-1 and a -180 degree turn to (0,2.6,7).
        float dp = Vector3.Dot(-target.gameObject.transform.forward, op);

        PosTarget = Quaternion.Euler(0, -90 + dp * 90, 0) * PosTarget;
    }

    public void Override(bool o)
    {
        m_Override = o;
    }

    /// <summary>
    /// Returns the first touch, or the mouse while it is held, unless that pointer is over a UI
    /// object; otherwise it returns the screen centre, which makes steer zero.
    /// </summary>
    Vector2 GetTouch()
    {
        if (Input.touches.GetLength(0) > 0)
        {
            if (!EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
                return Input.touches[0].position;
        }
        else if (Input.GetMouseButton(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            return Input.mousePosition;
        }
        return new Vector2(Screen.width / 2, Screen.height / 2);
    }
    
    void DoSlipMode()
    {
        CameraSpeed = 500;
        if (target != null)
        {
            Camera.main.transform.position = target.gameObject.transform.position + PosTarget;
            Vector3 camfwd = target.transform.position + LookOffset - (target.gameObject.transform.position + PosTarget);
            Camera.main.transform.forward = camfwd;
            Camera.main.transform.LookAt(target.gameObject.transform.position + LookOffset + Camera.main.transform.right * m_smoothedSteer * 8);
        }
    }
    public void Shake()
    {
        // DoFollowMode counts this down each frame and jitters the look point by up to the time
        // left, so the shake fades out over half a second.
        m_fCameraShake = 0.5f;
    }
    void DoFollowMode()
    {
        CameraSpeed = 500;
        if (target != null)
        {
            Vector3 op = new Vector3(PosTarget.x, 0, PosTarget.z);
            op.Normalize();
            // ndp is 0 with the camera straight behind the target and up to 2 in front of it, so
            // the orbit stops once the camera is behind and turns fastest from the front; dr picks
            // the side. At dp=0, dr=1 and a 0.02 s frame, the turn is 500*0.02 = 10 degrees.
            float dp = Vector3.Dot(-target.gameObject.transform.forward, op);
            float ndp = 1 - dp;

            float dr = Vector3.Dot(target.gameObject.transform.right, op);
            PosTarget = Quaternion.Euler(0, dr * ndp * CameraSpeed * Time.deltaTime, 0) * PosTarget;

            // Only a target pointing upward tilts the camera: a nose 40 degrees up gives 50-90 =
            // -40, then 1600/6400 = 0.25, a 5 degree pitch; -80 or beyond gives the full 20
            // degrees.
            float angle = Vector3.Angle(target.transform.forward, Vector3.up) - 90;
            angle = Mathf.Clamp(angle, -80, 0);
            angle = Mathf.Pow(angle, 2) / 6400;
            Vector3 camUpDown;
            if (pitchMod)
                camUpDown = new Vector3(angle * 20, 0, 0);
            else
                camUpDown = new Vector3(0, 0, 0);

            Camera.main.transform.position = target.gameObject.transform.position + PosTarget;
            Vector3 camRand = new Vector3(0, 0, 0);
            if (m_fCameraShake > 0)
            {
                
                m_fCameraShake -= Time.deltaTime;
                camRand = new Vector3(Random.Range(-m_fCameraShake, m_fCameraShake),
                    Random.Range(-m_fCameraShake, m_fCameraShake),
                    Random.Range(-m_fCameraShake, m_fCameraShake));
            }
            Camera.main.transform.LookAt(target.gameObject.transform.position + LookOffset +
                Camera.main.transform.right * m_smoothedSteer * 8 + camRand);
            if (pitchMod)
                Camera.main.transform.Rotate(camUpDown);
        }
    }

    /// <summary>
    /// Uses the same orbit as FOLLOW, but without steering, pitch or shake.
    /// </summary>
    void DoSimpleFollowMode()
    {
        CameraSpeed = 500;

        if (target != null)
        {
            
            Vector3 op = new Vector3(PosTarget.x, 0, PosTarget.z);
            op.Normalize();
            float dp = Vector3.Dot(-target.gameObject.transform.forward, op);
            float ndp = 1 - dp;

            float dr = Vector3.Dot(target.gameObject.transform.right, op);
            PosTarget = Quaternion.Euler(0, dr * ndp * CameraSpeed * Time.deltaTime, 0) * PosTarget;

            Camera.main.transform.position = target.gameObject.transform.position + PosTarget;
            Vector3 camfwd = target.transform.position + LookOffset - (target.gameObject.transform.position + PosTarget);
            Camera.main.transform.forward = camfwd;
            Camera.main.transform.LookAt(target.gameObject.transform.position + LookOffset);
        }
    }

    /// <summary>
    /// Orbits at a fixed 40 degrees per second, looking 2 units above the target.
    /// </summary>
    void DoSpinMode()
    {
        float dr = 1;
        CameraSpeed = 40;
        PosTarget = Quaternion.Euler(0, dr * CameraSpeed * Time.deltaTime, 0) * PosTarget;

        Camera.main.transform.position = target.gameObject.transform.position + PosTarget;
        Camera.main.transform.LookAt(target.gameObject.transform.position + new Vector3(0, 2f, 0));
    }

    void DoFaceMode()
    {
        CameraSpeed = 90;
        Vector3 op = new Vector3(PosTarget.x, 0, PosTarget.z);
        op.Normalize();
        // Unlike the follow modes, dp here measures the offset against the target's front, so the
        // camera is pulled round in front of it.
        float dp = Vector3.Dot(target.gameObject.transform.forward, op);
        float ndp = 1 - dp;

        float dr = Vector3.Dot(target.gameObject.transform.right, op);

        // Below 0.85, about 32 degrees off the front, the camera turns at a steady 90 degrees per
        // second; closer in, the ndp factor slows it to a stop.
        if (dp < 0.85)
        {
            PosTarget = Quaternion.Euler(0, -dr * CameraSpeed * Time.deltaTime, 0) * PosTarget;
            Camera.main.transform.position = target.gameObject.transform.position + PosTarget;
            Camera.main.transform.LookAt(target.gameObject.transform.position + new Vector3(0, 1f, 0));
        }
        else
        {
            PosTarget = Quaternion.Euler(0, -dr * ndp * CameraSpeed * Time.deltaTime, 0) * PosTarget;
            Camera.main.transform.position = target.gameObject.transform.position + PosTarget;
            Vector3 camfwd = target.transform.position + LookOffset - (target.gameObject.transform.position + PosTarget);
            Camera.main.transform.forward = camfwd;
            Camera.main.transform.LookAt(target.gameObject.transform.position + new Vector3(0, 1f, 0));
        }
    }

    public void SetCameraMode(eCameraMode mode)
    {
        CameraMode = mode;
    }

    /// <summary>
    /// LateUpdate runs after this frame's Update calls, so the camera uses the target's latest
    /// pose.
    /// </summary>
    void LateUpdate()
    {
        // Override skips everything, including the field of view and steer smoothing.
        if (m_Override) return;
        float steer = 0;
        if (CameraMode == eCameraMode.SPIN)
        {
            DoSpinMode();
        }
        else if (CameraMode == eCameraMode.SLIP)
        {
            DoSlipMode();
        }
        else if (CameraMode == eCameraMode.SIMPLEFOLLOW)
        {
            DoSimpleFollowMode();
        }
        else if (CameraMode == eCameraMode.FACE)
        {
            DoFaceMode();
        }
        else
        {
            DoFollowMode();
            // Only FOLLOW reads touch: steer runs from -0.5 at the left edge to 0.5 at the right,
            // and other modes leave it at 0.
            steer = (GetTouch().x / Screen.width - 0.5f);
        }

        float speed = Time.deltaTime * 10;
	    float currentdof = GetComponent<Camera>().fieldOfView - targetDOF;
        // Narrows by 10 degrees per second only while the gap is larger than one step, and widens
        // whenever below the target; 60 toward 50 at 0.02 s frames drops 0.2 per frame.
        if (currentdof > 0 && currentdof > speed)
        {
            GetComponent<Camera>().fieldOfView -= speed;
        }
        else if (currentdof < 0)
        {
            GetComponent<Camera>().fieldOfView += speed;
        }

        // Keeps 95% of the old value each frame: a steady steer of 0.25 settles near 0.25 and
        // shifts the look point 2 units along the camera's right axis; in other modes it decays
        // toward 0.
        m_smoothedSteer = m_smoothedSteer * 0.95f + steer * 0.05f;
    }
}
