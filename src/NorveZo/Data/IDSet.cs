/*
 * Singleton asset that maps integer IDs to assets in both directions. Saving reads SetToIDs and
 * loading reads IDsToSet, so both maps must hold the same pairs for state to round-trip.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Utils;

namespace NorveZo.Data
{
	public abstract class IDSet<TSingleton, TSet> : SingletonScriptableObject<TSingleton>
		where TSingleton : IDSet<TSingleton, TSet>
		where TSet : Object
	{
		public Dictionary<int, TSet> IDsToSet = new Dictionary<int, TSet>();

		public Dictionary<TSet, int> SetToIDs = new Dictionary<TSet, int>();
		protected abstract bool SerializeEntry(TSet set);
	}
}
