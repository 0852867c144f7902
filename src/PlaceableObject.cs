/*
 * Base component holding inspector placement data: a sound path, normal alignment and night-time
 * transforms.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaceableObject : MonoBehaviour {

    public string soundPath;

    protected bool m_bHit = false;
    public bool alignToNormal;

    public List<Transform> nightTransforms;

    public void Awake()
    {

    }
}
