/*
 * Marks a trigger checkpoint in a branching lap graph whose children are nav points. Awake gives
 * every child a NavPoint, the next list supplies successors chosen uniformly at random, and AI
 * drivers entering the trigger receive this tracker through NavComplete. GetNav picks a child by
 * weighted random draw, with weights set from the player's race position and the cup difficulty.
 * Other helpers return a random child position, the average child position, or the child most
 * ahead of a given transform.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public class LapTracker: MonoBehaviour
{
	
	public bool StartLine = false;
	
	public List<LapTracker>	next;
	
	private int order;
	
	public void SetOrder(int i)
	{
		order = i;		
	}
	
	public int GetOrder()
	{
		return order;
	}
	
	void Awake()
	{
		
		// Lets GetNav read a quality from each child; children added after Awake are not covered.
		foreach(Transform t in transform)
		{
			if(t.GetComponent<NavPoint>() == null)
			{
				t.gameObject.AddComponent<NavPoint>();
			}
		}
	}
	public LapTracker GetNextLapTracker()
	{
		return next[UnityEngine.Random.Range(0,next.Count)];
	}
	
	public void OnTriggerEnter(Collider coll)
	{
		if(coll.GetComponent<DriverAI>() != null)
		{
			coll.GetComponent<DriverAI>().NavComplete(this);
		}
	}
	
	public Vector3 GetNavPos()
	{
		List<Vector3> candidates = new List<Vector3>();
		
		foreach(Transform t in transform)
		{
			candidates.Add(t.position);
		}
		
		if(candidates.Count == 0)
		{
			Debug.LogWarning(this + " has no nav candidates. You must specify nav points as children on the LapTracker transform.");
			return new Vector3(0,0,0);
			
		}
		
		return candidates[UnityEngine.Random.Range(0,candidates.Count)];
		
	}
	
	public Vector3 GetAverageNav()
	{
		int count = 0;
		Vector3 sum = Vector3.zero;
		
		foreach(Transform t in transform)
		{
			count++;
			sum += t.position;
		}
		
		return sum / count;
	}
	
	/// <summary>
	/// Returns the child whose direction from the player lies closest to the player's forward;
	/// returns null when there are no children.
	/// </summary>
	public Transform GetBestNav(Transform player)
	{
		List<NavPoint> candidates = new List<NavPoint>();
		
		Transform bestNav = null;
		float bestDot = -1;
		
		foreach(Transform t in transform)
		{
			NavPoint  np = t.GetComponent<NavPoint>();
			
			Vector3 dir = t.position - player.position;
			dir.Normalize();
			
			if (Vector3.Dot(player.forward, dir) > bestDot)
			{
				bestDot = Vector3.Dot(player.forward, dir);
				bestNav = t;
			}
			
		}
		
		return bestNav;
		
	}
	
	public Transform GetNav()
	{
		float rank =  GameManager.Instance.GetRank(GameManager.Instance.GetPlayer());			
		float count = GameManager.Instance.GetDriverCount();
		float relativeRank = 1.0f;
		
		// Rank 1 of 4 gives 0 and rank 4 gives 1; with a single driver the value stays 1.0.
		if (count > 1)
			relativeRank = (rank - 1.0f) / (count - 1.0f);
		
		List<NavPoint>  candidates = new List<NavPoint>();
		
		
		foreach(Transform t in transform)
		{
			NavPoint  np = t.GetComponent<NavPoint>();
		
			
			// Quality GOOD, NEUTRAL, BAD maps to 0, 0.5, 1, so weight peaks at 2 where quality
			// matches rank; leaders favour GOOD and trailers BAD, and easy difficulty cubes weights
			// to sharpen that.
			float weight = 2.0f - Mathf.Abs(relativeRank - ((int)np.quality / 2.0f));
			
			if (CupManager.Instance.GetDifficulty() == CupManager.eDIFFICULTY.EASY)
			{
				weight = Mathf.Pow(weight, 3.0f);
			}
			
			np.SetWeight(weight);
			
			candidates.Add(np);
		}
		
		
		if(candidates.Count == 0)
		{
			Debug.LogWarning(this + " has no nav candidates. You must specify nav points as children on the LapTracker transform.");
			return null;
			
		}
		
		
		float totalWeight = 0;
		
		List <NavPoint> orderedCandidates = new List<NavPoint>();
		
		// Selection sort into descending weight order, summing the total weight along the way.
		while (candidates.Count > 0)
		{
			// find highest candidate
			float maxWeight = 0;
			NavPoint highestCandidate = null;
		
			foreach(NavPoint np in candidates)
			{
				if (np.GetWeight() > maxWeight)
				{
					maxWeight = np.GetWeight();
					highestCandidate = np;
				}
			}
			
			totalWeight += maxWeight;
			orderedCandidates.Add(highestCandidate);
			candidates.Remove(highestCandidate);
					
		}
		
		
		
		
        // Roulette draw: with weights 2, 1.5 and 1 the total is 4.5, and a choice of 3.0 passes 2
        // and then reaches 3.5, so the second point wins. The random pick below is only a fallback
        // in case the walk never exceeds the choice.
        float choice = UnityEngine.Random.Range(0,totalWeight);
		
		float totalSoFar = 0;
		NavPoint  chosen= orderedCandidates[UnityEngine.Random.Range(0,orderedCandidates.Count)];
		
		foreach (NavPoint np in orderedCandidates)
		{
			totalSoFar += np.GetWeight();
			
			if (totalSoFar > choice)
			{
				chosen = np;
				break;
			}
		}
		
		
		
		return chosen.transform;
	}
	
}
