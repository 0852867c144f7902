using UnityEngine;

public class NavPoint : MonoBehaviour {
	
	/// <summary>
	/// Order matters: GetNav casts quality to int as 0, 1, 2.
	/// </summary>
	public enum qualityType { GOOD, NEUTRAL, BAD}
	
	public qualityType quality = qualityType.NEUTRAL;
	
	/// <summary>
	/// Rewritten by LapTracker.GetNav on every call.
	/// </summary>
	private float weight = 1.0f;
	
	public float GetWeight()
	{ 
		return weight;
	}
	
	public void SetWeight(float w)
	{
		weight = w;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
