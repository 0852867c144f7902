using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make its viewport (rectangle) follow.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    /// <summary>
    /// Camera whose screen projection of topLeft and bottomRight defines this camera's viewport;
    /// filled from Camera.main in Start when left empty.
    /// </summary>
    public Camera sourceCamera;

    public Transform topLeft;

    public Transform bottomRight;
    
    public float fullSize = 1f;
    private Camera mCam;

    void Start ()
    {
        //get the camera instance and if its null, find main.
        mCam = this.camera;
        if (sourceCamera == null)
            sourceCamera = Camera.main;
    }

    // Update the camera's viewport
    void LateUpdate ()
    {
        // Update the viewport rectangle
        if (topLeft != null && bottomRight != null)
        {
            Vector3 sTL = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 sBR = sourceCamera.WorldToScreenPoint(bottomRight.position);
            // Screen space starts at the bottom-left, so y comes from bottomRight and height is
            // top minus bottom. E.g. a 1000x500 screen with TL (100,400) and BR (600,100) gives
            // rect (0.1, 0.2, 0.5, 0.6).
            Rect r = new Rect(
                sTL.x / Screen.width,
                sBR.y / Screen.height,
                (sBR.x - sTL.x) / Screen.width,
                (sTL.y - sBR.y) / Screen.height);

            // Scaling by the height fraction keeps world units per pixel as at full screen: a 0.6
            // tall rect gives 0.6 * fullSize.
            float os = fullSize * r.height;
            
            // If the viewport rectangle changed, update it
            if (r != mCam.rect)
                mCam.rect = r;

            // If the camera's size changed, update it
            if (mCam.orthographicSize != os)
                mCam.orthographicSize = os;
        }
    }
}
