/*
 * Keeps the Animator disabled until one frame after Start.
 */
using UnityEngine;
using System.Collections;

public class StopFlicker : MonoBehaviour 
{
    private Animator mAnim;

    void Awake()
    {
        mAnim = GetComponent<Animator>();
        mAnim.enabled = false;
    }

    void Start()
    {
        StartCoroutine(DelayAnim());
    }

    IEnumerator DelayAnim()
    {
        yield return null;

        mAnim.enabled = true;
    }

}
