/*
 * Pins an object to an edge of a camera's view at the object's current depth. Start waits for one
 * frame end, and Attach then runs again on every Update. Each pass measures depth from the camera
 * plane, sizes the view at that depth and snaps the chosen axes to its edges.
 */
using UnityEngine;
using System.Collections;

public class LockToFrustum : MonoBehaviour
{
    public enum eHorizSide
    {
        None,
        Left,
        Right
    }

    public enum eVertSide
    {
        None,
        Top,
        Bottom,
        Middle
    }

    public Camera AttachCamera;

    public eHorizSide HorizSide;
    public eVertSide VertSide;
    public Vector3 Offset;

    IEnumerator Start()
    {
        // Without a camera the component disables itself, so Update never reaches Attach.
        if( AttachCamera == null )
        {
            Debug.LogWarning( "No camera to attach to." );
            this.enabled = false;
            yield break;
        }

        yield return new WaitForEndOfFrame();

        Attach();
    }

    void Update()
    {
        Attach();
    }

    private void Attach()
    {
        Plane p = new Plane( AttachCamera.transform.forward, AttachCamera.transform.position );

        // Depth is measured with the offset removed, so the offset does not change where the edges
        // are computed.
        float distance = p.GetDistanceToPoint( this.transform.position - Offset );

        // A zero depth is replaced by a fixed fallback so the view size does not collapse to zero.
        if( distance == 0 )
        {
            distance = 94;
        }

        // Example: a 60 degree field of view at depth 10 gives a height of 2 × 10 × tan 30° ≈
        // 11.55, and an aspect of 16/9 gives a width of about 20.53, so Left places x at about
        // -10.26 before the offset.
        float frustumHeight = 2.0f * distance * Mathf.Tan( AttachCamera.fieldOfView * 0.5f * Mathf.Deg2Rad );
        float frustumWidth = frustumHeight * AttachCamera.aspect;

        // Taken back, like the depth above, to the camera-relative coordinates built below before
        // the offset, so an axis set to None keeps the object where it is.
        Vector3 localPos = this.transform.position - AttachCamera.transform.position - Offset;

        if( ( HorizSide == eHorizSide.Left ) || ( HorizSide == eHorizSide.Right ) )
        {
            float horizMultiplier = ( HorizSide == eHorizSide.Left ? -1.0f : 1.0f );
            localPos.x = horizMultiplier * frustumWidth * 0.5f;
        }

        if( ( VertSide == eVertSide.Top ) || ( VertSide == eVertSide.Bottom ) )
        {
            float vertMultiplier = ( VertSide == eVertSide.Top ? 1.0f : -1.0f );
            localPos.y = vertMultiplier * frustumHeight * 0.5f;
        }
        else if( VertSide == eVertSide.Middle )
        {
            localPos.y = 0.0f;
        }
        // The position is built from the camera position along world x, y and z, with z set to the
        // depth.
        localPos.z = distance;

        // Add the local offset
        localPos += Offset;

        // Transform the local position to the camera's position.
        localPos += AttachCamera.transform.position;

        this.transform.position = localPos;
    }
}
