/*
 * Declares a stack pool contract: objects carry a free flag, a type key and their owning factory,
 * expose Begin, Execute and End, and the factory takes them back through Return.
 */
using System;
using UnityEngine;

namespace FactorySystem
{
    public interface IStackFactory<T>
    {
        void Return(IStackPooledObject<T> pooledObject);
    }

    public interface IStackPooledObject<T> : IUnityObject
    {
        bool Free { get; set; }
        T Type { get; set; }
        IStackFactory<T> Factory { get; set; }
        void Begin(IPooledObjectProperties properties);
        void Execute();
        void End();
    }
}
