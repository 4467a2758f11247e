/*
 * Inverse of DataDeserializer. It writes the IDs of enabled modules into m and of disabled pages
 * into p, returns the JSON and keeps it in LastSerialize.
 */
using System.Collections.Generic;
using System.Linq;
using NorveZo.Data;
using UnityEngine;

namespace NorveZo.Serialization
{
	public class DataSerializer : IDataSerializer
	{
		public string LastSerialize { get; private set; }

		public string Serialize()
		{
			// IDs follow dictionary enumeration order. For example, module 2 enabled and page 7
			// disabled give {"m":[2],"p":[7]}.
			List<int> moduleSave = ModuleIDSet.Instance.SetToIDs.Where(pair => pair.Key.IsEnabled)
				.Select(pair => pair.Value).ToList();

			List<int> pageSave = PageIDSet.Instance.SetToIDs.Where(pair => !pair.Key.IsEnabled)
				.Select(pair => pair.Value).ToList();

			// The lists are copied into arrays because the shared data struct holds arrays.
			DataDeserializer.data d = new DataDeserializer.data()
			{
				m = new int[moduleSave.Count],
				p = new int[pageSave.Count]
			};

			for (var i = 0; i < moduleSave.Count; i++)
			{
				d.m[i] = moduleSave[i];
			}

			for (var i = 0; i < pageSave.Count; i++)
			{
				d.p[i] = pageSave[i];
			}

			var serialize = JsonUtility.ToJson(d);
			LastSerialize = serialize;
			return serialize;
		}
	}
}
