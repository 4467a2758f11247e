/*
 * Declares an enum-keyed factory that exposes maps of prefabs and pools, and a Get method that
 * returns a pooled object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FactorySystem
{
    public interface IFactory<TEnum>
    {
        Dictionary<TEnum,IPooledObject> Prefabs { get; }
        Dictionary<TEnum, List<IPooledObject>> Pools { get; }
        IPooledObject Get(TEnum type);
    }
}
