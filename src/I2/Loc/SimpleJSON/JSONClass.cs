/*
 * Implements the JSON object node. Members live in a case-sensitive ordinal string dictionary and
 * can be read, updated or removed by key, by position or by node, enumerated, and written as
 * compact text, indented text or tagged binary. Reading a key that is absent does not insert it;
 * it returns a JSONLazyCreator tied to this object and key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityRandom = UnityEngine.Random;

namespace I2.Loc.SimpleJSON
{
	public class JSONClass : JSONNode, IEnumerable {
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>(StringComparer.Ordinal);

		public override JSONNode this [string aKey] {
			get {
				if (m_Dict.ContainsKey(aKey))
					return m_Dict[aKey];
				else
					return new JSONLazyCreator(this, aKey);
			}
			set {
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = value;
				else
					m_Dict.Add(aKey, value);
			}
		}
		
		/// <summary>
		/// Position follows dictionary enumeration through ElementAt, which walks the entries, so
		/// indexed access is linear; out-of-range reads give null and out-of-range writes are
		/// ignored.
		/// </summary>
		public override JSONNode this [int aIndex] {
			get {
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				return m_Dict.ElementAt(aIndex).Value;
			}
			set {
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return;
				string key = m_Dict.ElementAt(aIndex).Key;
				m_Dict[key] = value;
			}
		}
		
		public override int Count {
			get { return m_Dict.Count; }
		}
		
		public override void Add(string aKey, JSONNode aItem) {
			// A null or empty key gets a fresh GUID string as its key, so keyless additions never
			// overwrite existing members.
			if (!string.IsNullOrEmpty(aKey))
			{
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = aItem;
				else
					m_Dict.Add(aKey, aItem);
			}
			else
				m_Dict.Add(Guid.NewGuid().ToString (), aItem);
		}

		public override JSONNode Remove(string aKey) {
			if (!m_Dict.ContainsKey(aKey))
				return null;
			JSONNode tmp = m_Dict[aKey];
			m_Dict.Remove(aKey);
			return tmp;
		}

		public override JSONNode Remove(int aIndex) {
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			var item = m_Dict.ElementAt(aIndex);
			m_Dict.Remove(item.Key);
			return item.Value;
		}
		
		public override JSONNode Remove(JSONNode aNode) {
			try {
				// If nothing matches, First throws and the catch returns null; only the first
				// matching entry is removed.
				var item = m_Dict.Where(k => k.Value == aNode).First();
				m_Dict.Remove(item.Key);
				return aNode;
			}
			catch {
				return null;
			}
		}

		public override IEnumerable<JSONNode> Childs { get {
			foreach(KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N.Value;
		}}
		public IEnumerator GetEnumerator() { 
			foreach(KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N; }
		public override string ToString()
		{
			string tmp = "{";
			foreach (KeyValuePair<string,JSONNode> K in m_Dict)
			{
				// Before the first member the text is just "{", so the length check adds a
				// separator only between members.
				if (tmp.Length > 2)
					tmp += ", ";
				tmp += "\"" + JSONNode.Escape(K.Key) + "\":" + K.Value.ToString();
			}
			tmp += "}";
			return tmp;
		}
		public override string ToString(string aPrefix)
		{
			string tmp = "{ ";
			foreach (KeyValuePair<string, JSONNode> K in m_Dict)
			{
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + aPrefix + "   ";
				tmp += "\"" + JSONNode.Escape(K.Key) + "\" : " + K.Value.ToString(aPrefix + "   ");
			}
			tmp += "\n" + aPrefix + "}";
			return tmp;
		}
		
		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			// Binary layout is a Class tag byte, then the member count, then each key string
			// followed by its value's own serialized form.
			aWriter.Write((byte)JSONBinaryTag.Class);
			aWriter.Write(m_Dict.Count);
            foreach(string K in m_Dict.Keys) 
			{
				aWriter.Write(K);
				m_Dict[K].Serialize(aWriter);
			}
		}
    }
}
