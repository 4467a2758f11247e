// Stand-in for Odin Inspector and Serializer (Sirenix): the serialized base classes, the attribute and the helpers src/ uses. Not Odin; see README.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sirenix.Serialization
{
    /// <summary>Marks a field or property that Odin serializes, interfaces and dictionaries included.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute { }
}

namespace Sirenix.OdinInspector
{
    /// <summary>Odin's data is restored on deserialization (Instantiate), before Awake.</summary>
    public abstract class SerializedMonoBehaviour : MonoBehaviour, ISerializationCallbackReceiver
    {
        void ISerializationCallbackReceiver.OnBeforeSerialize() { }
        void ISerializationCallbackReceiver.OnAfterDeserialize() => OnAfterDeserialize();
        protected virtual void OnAfterDeserialize() { }
    }

    public abstract class SerializedScriptableObject : ScriptableObject, ISerializationCallbackReceiver
    {
        void ISerializationCallbackReceiver.OnBeforeSerialize() { }
        void ISerializationCallbackReceiver.OnAfterDeserialize() => OnAfterDeserialize();
        protected virtual void OnAfterDeserialize() { }
    }
}

namespace Sirenix.Utilities
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhitespace(this string str) => string.IsNullOrWhiteSpace(str);
    }

    public static class LinqExtensions
    {
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
            return source;
        }
    }
}
