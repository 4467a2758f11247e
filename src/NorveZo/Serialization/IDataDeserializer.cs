/*
 * Declares a deserializer that consumes a single input string.
 */
using NorveZo.Systems.Save;

namespace NorveZo.Serialization
{
    public interface IDataDeserializer
    {
        void Deserialize(string input);
    }
}
