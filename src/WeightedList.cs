/*
 * Picks objects at random in proportion to their weights, keeping m_sum equal to the total weight
 * as entries are added, reweighted or cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeightedList
{
	public struct weightStruct
	{
		public UnityEngine.Object obj;
		public float weight;
	};
	
	List<weightStruct> m_list;
	
	float m_sum;
	
	public void Add(UnityEngine.Object o, float weight)
	{
		if (m_list == null)
		{
			m_list = new List<weightStruct>();
		}
		
		weightStruct entry;
		entry.obj = o;
		entry.weight = weight;
		
		m_list.Add(entry);

		m_sum += weight;
	}
	
	public float GetWeight(int index)
	{
		if (index >= m_list.Count)
		{
			return -1.0f;
		}
		else
		{
			return m_list[index].weight;
		}
	}
		
	public void AdjustWeight(int index, float weight)
	{
		// range check
		if (index >= m_list.Count)
		{
			return;
		}
		
		weightStruct entry = m_list[index];
		float oldWeight = entry.weight;
		entry.weight = weight;
		m_list[index] = entry;
		
		m_sum += weight;
		m_sum -= oldWeight;
	}
	
	public void Clear()
	{
		m_list.Clear();
		// Set to null so the next Add builds a fresh list.
		m_list = null;
		m_sum = 0.0f;
	}
	
	public UnityEngine.Object GetRandomObject()
	{
		// Walks the running total until it reaches rand. For example, weights 1 and 3 give a sum
		// of 4, so rand 2.5 passes 1 and stops at 4, picking the second item three times in four.
		float rand = Random.Range(0.0f,m_sum);
		float count = 0.0f;
		
		foreach(weightStruct item in m_list)
		{
			count += item.weight;
			
			if (rand <= count)
			{
				return item.obj;
			}
		}
		
		// shouldn't get there
		return m_list[m_list.Count - 1].obj;
	}
}
