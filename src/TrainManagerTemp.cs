/*
 * Filters the engine and compartment object lists by tier, returning new lists in their original
 * order; an empty list comes back when no entry matches.
 */
using UnityEngine;
using System.Collections.Generic;
public class TrainManagerTemp : MonoBehaviour {

	public List<GameObject> EngineList;
	public List<GameObject> CompartmentList;

	public List<GameObject> GetEngines(int tier)
	{
		List<GameObject> list = new List<GameObject>();

		for (int i=0; i<EngineList.Count; i++) 
		{
			// Each entry must carry a TrainData component.
			if( EngineList[i].GetComponent<TrainData>().tier == tier)
			{
				list.Add(EngineList[i]);
			}
		}


		return list;
	}

	public List<GameObject> GetCompartments(int tier)
	{
		List<GameObject> list = new List<GameObject>();
		
		for (int i=0; i<CompartmentList.Count; i++) 
		{
			if( CompartmentList[i].GetComponent<TrainData>().tier == tier)
			{
				list.Add(CompartmentList[i]);
			}
		}
		
		
		return list;
	}
}
