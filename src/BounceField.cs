/*
 * Bounces drivers that collide with this object. It picks a reflection axis according to
 * reflectType, reflects the driver's velocity and facing about that axis, and hands the results to
 * ForceRot. Drivers whose m_bInBounce is already set are skipped.
 */
using UnityEngine;

public class BounceField : MonoBehaviour
{
    public enum eReflectType
    {
        Z_AXIS,
        RADIAL,
        NORMAL,
    }
    public eReflectType reflectType = eReflectType.Z_AXIS;

    void OnCollisionEnter(Collision coll)
    {
        IDriver d = coll.gameObject.GetComponent<IDriver>();
        if (d != null && !d.m_bInBounce)
        {

            Vector3 reflect = transform.forward; // z-axis
            if (reflectType == eReflectType.Z_AXIS)
                reflect = transform.forward;
            else if (reflectType == eReflectType.RADIAL)
            {
                // RADIAL uses the direction from this object's centre, raised to the driver's
                // height, out to the driver.
                Vector3 pos = new Vector3(transform.position.x, d.transform.position.y, transform.position.z);
                reflect = d.transform.position - pos;
                reflect.Normalize();
            }
            else if (reflectType == eReflectType.NORMAL)
            {
                // The contact normal is flattened and made unit length, as Reflect needs.
                Vector3 norm = new Vector3(-coll.contacts[0].normal.x, 0,
                    -coll.contacts[0].normal.z);
                norm.Normalize();
                reflect = norm;
                Debug.Log("reflect: " + reflect + " fwd:" + coll.transform.forward);
            }
            Vector3 vel = d.gameObject.GetComponent<Rigidbody>().velocity;
            // Reflect returns v minus 2(v·n)n, and 40% of the result is kept: velocity (0,0,10)
            // about (0,0,1) becomes (0,0,-10), then (0,0,-4).
            Vector3 movedir = Vector3.Reflect(vel, reflect) * 0.4f;

            Vector3 fwd = Vector3.Reflect(d.transform.forward, reflect);
            // ForceRot is called only when the reflected facing points along the axis.
            if (Vector3.Dot(reflect, fwd) > 0)
                d.ForceRot(fwd, 0.1f, movedir);
        }
    }
}
