/*
 * Restores enabled flags from JSON that lists module IDs to enable and page IDs to disable.
 */
using System.Linq;
using NorveZo.Data;
using NorveZo.Data.Page;
using UnityEngine;

namespace NorveZo.Serialization
{
	public class DataDeserializer : IDataDeserializer
	{
		[System.Serializable]
		public struct data
		{
			public int[] m;
			public int[] p;
		}
		
		public void Deserialize(string input)
		{
			data loaded = new data();

			try
			{
				loaded = JsonUtility.FromJson<data>(input);
			}
			catch
			{
				loaded.p = new int[0];
				loaded.m = new int[0];
			}

			// Modules default to off and pages to on. For example, m=[3] and p=[5] enable only
			// module 3 and disable only page 5.
			foreach (var pair in ModuleIDSet.Instance.IDsToSet)
			{
				pair.Value.IsEnabled = loaded.m.Contains(pair.Key);
			}

			foreach (var pair in PageIDSet.Instance.IDsToSet)
			{
				pair.Value.IsEnabled = !loaded.p.Contains(pair.Key);
			}
		}
	}
}
