// Stand-in for Unity's engine (UnityEngine core module): Instantiate as Unity's serialize-and-deserialize copy. Not Unity; see README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Sirenix.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Clones a GameObject tree: each component is a new instance into which only its serialized members are
    /// copied; references into the tree point at the clones, plain values are deep-copied.
    /// </summary>
    internal sealed class Cloner
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        internal static T Instantiate<T>(T original, Vector3? position) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var cloner = new Cloner();
            var root = cloner.CreateTree(source);
            foreach (var pair in cloner.map.Where(p => p.Key is Component).ToArray())
                cloner.CopyMembers(pair.Key, pair.Value);
            root.name = source.name + "(Clone)";
            if (position.HasValue) root.transform.localPosition = position.Value;
            foreach (var receiver in root.GetComponentsInChildren<ISerializationCallbackReceiver>(true))
                receiver.OnAfterDeserialize();
            root.m_ActiveSelf = source.activeSelf;
            Lifecycle.HierarchyChanged(root, false);
            return (T)cloner.map[original];
        }

        GameObject CreateTree(GameObject source)
        {
            var clone = new GameObject(source.name) { m_ActiveSelf = false };
            map[source] = clone;
            map[source.transform] = clone.transform;
            var (from, to) = ((RectTransform)source.transform, (RectTransform)clone.transform);
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            to.anchoredPosition = from.anchoredPosition;
            foreach (var component in source.m_Components.Where(c => !(c is Transform) && !c.m_Destroyed))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.m_Children)
            {
                var childClone = CreateTree(child.gameObject);
                childClone.m_ActiveSelf = child.gameObject.m_ActiveSelf;
                childClone.transform.SetParentRaw(clone.transform);
            }
            return clone;
        }

        static bool IsSerialized(FieldInfo f)
            => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
               && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(OdinSerializeAttribute)));

        static bool IsSerialized(PropertyInfo p)
            => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0
               && p.IsDefined(typeof(OdinSerializeAttribute));

        /// <summary>Serialized fields and Odin-serialized properties, from the type down to the engine's own base classes.</summary>
        void CopyMembers(object from, object to)
        {
            for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Members).Where(IsSerialized))
                    f.SetValue(to, Copy(f.GetValue(from)));
                foreach (var p in t.GetProperties(Members).Where(IsSerialized))
                    p.SetValue(to, Copy(p.GetValue(from)));
            }
        }

        static bool IsPlain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
                                       || (t.IsValueType && t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).All(f => IsPlain(f.FieldType)));

        object Copy(object value)
        {
            switch (value)
            {
                case null: return null;
                case Object obj: return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case Delegate _: return null;
            }
            var type = value.GetType();
            if (IsPlain(type)) return RuntimeHelpers.GetObjectValue(value);
            if (!type.IsValueType && map.TryGetValue(value, out var done)) return done;
            if (value is Events.UnityEventBase unityEvent) return unityEvent.CloneFor(map);
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (var i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i)), i);
                return copy;
            }
            if (value is IDictionary dictionary)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (DictionaryEntry entry in dictionary) copy[Copy(entry.Key)] = Copy(entry.Value);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (var item in list) copy.Add(Copy(item));
                return copy;
            }
            // Any class or struct is copied here, marked [Serializable] or not; Unity's own
            // serializer copies a custom type only when it is marked [Serializable].
            var clone = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            // Shared references stay shared in the copy; without [SerializeReference], Unity's
            // serializer gives each field its own copy.
            if (!type.IsValueType) map[value] = clone;
            CopyMembers(value, clone);
            return clone;
        }
    }
}
