// Stand-in for I2 Localization's SimpleJSON (I2.Loc.SimpleJSON): the node family beside the project's JSONClass. Not I2; see README.
// Parse hands on to System.Text.Json's JsonDocument and builds the nodes.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace I2.Loc.SimpleJSON
{
    public enum JSONBinaryTag { Array = 1, Class = 2, Value = 3 }

    public abstract class JSONNode
    {
        public virtual JSONNode this[string aKey] { get => null; set { } }
        public virtual JSONNode this[int aIndex] { get => null; set { } }
        public virtual int Count => 0;
        public virtual string Value { get => ""; set { } }
        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }
        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual JSONNode Remove(string aKey) => null;
        public virtual JSONNode Remove(int aIndex) => null;
        public virtual JSONNode Remove(JSONNode aNode) => aNode;
        public virtual string ToString(string aPrefix) => ToString();
        public abstract void Serialize(BinaryWriter aWriter);

        public virtual int AsInt => int.TryParse(Value, out var v) ? v : 0;

        public static string Escape(string aText)
        {
            var result = new StringBuilder();
            foreach (var c in aText)
                result.Append(c switch
                {
                    '\\' => "\\\\", '"' => "\\\"", '\n' => "\\n", '\r' => "\\r", '\t' => "\\t", '\b' => "\\b", '\f' => "\\f",
                    _ => c.ToString()
                });
            return result.ToString();
        }

        public static JSONNode Parse(string aJSON)
        {
            using var document = JsonDocument.Parse(aJSON);
            return Build(document.RootElement);
        }

        static JSONNode Build(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var node = new JSONClass();
                    foreach (var property in element.EnumerateObject()) node.Add(property.Name, Build(property.Value));
                    return node;
                case JsonValueKind.Array:
                    var array = new JSONArray();
                    foreach (var item in element.EnumerateArray()) array.Add(null, Build(item));
                    return array;
                case JsonValueKind.String:
                    return new JSONData(element.GetString());
                default:
                    return new JSONData(element.GetRawText());
            }
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> m_List = new List<JSONNode>();
        /// <summary>
        /// Setting an index out of range does nothing in this stub; SimpleJSON's JSONArray appends
        /// the node instead.
        /// </summary>
        public override JSONNode this[int aIndex] { get => aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : null; set { if (aIndex >= 0 && aIndex < m_List.Count) m_List[aIndex] = value; } }
        public override int Count => m_List.Count;
        public override IEnumerable<JSONNode> Childs => m_List;
        public override void Add(string aKey, JSONNode aItem) => m_List.Add(aItem);
        public override string ToString() => "[" + string.Join(", ", m_List.Select(n => n.ToString())) + "]";

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Array);
            aWriter.Write(m_List.Count);
            foreach (var node in m_List) node.Serialize(aWriter);
        }
    }

    /// <summary>A value, kept as its text.</summary>
    public class JSONData : JSONNode
    {
        string m_Data;
        public JSONData(string aData) => m_Data = aData;
        public override string Value { get => m_Data; set => m_Data = value; }
        public override string ToString() => "\"" + Escape(m_Data) + "\"";

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(m_Data);
        }
    }

    /// <summary>What a missing key reads as: an empty value.</summary>
    public class JSONLazyCreator : JSONNode
    {
        /// <summary>
        /// Both arguments are dropped, so assigning through this node never adds the key to its
        /// parent, unlike SimpleJSON, where that assignment creates it.
        /// </summary>
        public JSONLazyCreator(JSONNode aNode, string aKey) { }
        public override string ToString() => "";
        public override void Serialize(BinaryWriter aWriter) { }
    }
}
