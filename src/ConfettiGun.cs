/*
 * Makes one particle emitter per mesh by cloning a hidden template emitter under the same parent
 * and giving each clone its own particle mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfettiGun : MonoBehaviour {

    public GameObject SourceEmitter;
    public Mesh[] Meshes;

    List<GameObject> mEmitters = new List<GameObject>();
    
	// Use this for initialization
	void Start ()
    {
        // Hiding the template first keeps it from emitting, and its clones start inactive, so each
        // one is activated after setup.
        SourceEmitter.SetActive(false);
        GenerateEmitters();
	}

    public void GenerateEmitters()
    {
        for (int i = 0; i <Meshes.Length; i++)
        {
            mEmitters.Add(Instantiate(SourceEmitter) as GameObject);
            int last = mEmitters.Count - 1;
            mEmitters[last].transform.SetParent(SourceEmitter.transform.parent);
            // Resetting the local transform puts each clone exactly where the template sits.
            mEmitters[last].transform.localPosition = Vector3.zero;
            mEmitters[last].transform.localRotation = Quaternion.identity;
            mEmitters[last].transform.localScale = Vector3.one;

            ParticleSystemRenderer e = mEmitters[last].GetComponent<ParticleSystemRenderer>();
            e.mesh = Meshes[i];
            mEmitters[last].SetActive(true);
        }
    }
}
