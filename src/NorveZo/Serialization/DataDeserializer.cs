using System.Linq;
using NorveZo.Data;
using NorveZo.Data.Page;
using UnityEngine;

namespace NorveZo.Serialization
{
	/// <summary>
	/// Rebuilds the enabled flags from the saved JSON: modules listed in m are enabled, pages
	/// listed in p are disabled.
	/// </summary>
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
			data daty = new data();

			try
			{
				daty = JsonUtility.FromJson<data>(input);
			}
			catch
			{
				daty.p = new int[0];
				daty.m = new int[0];
			}

			foreach (var pair in ModuleIDSet.Instance.IDsToSet)
			{
				pair.Value.IsEnabled = daty.m.Contains(pair.Key);
			}

			foreach (var pair in PageIDSet.Instance.IDsToSet)
			{
				pair.Value.IsEnabled = !daty.p.Contains(pair.Key);
			}
		}
	}
}
