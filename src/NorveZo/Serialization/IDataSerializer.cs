/*
 * Declares a serializer that produces a string and exposes a LastSerialize string.
 */
using NorveZo.Systems.Save;

namespace NorveZo.Serialization
{
    public interface IDataSerializer
    {
        string LastSerialize { get; }
        string Serialize();
    }
}
