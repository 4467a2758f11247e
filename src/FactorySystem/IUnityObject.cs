/*
 * Exposes an implementer's Unity Behaviour, GameObject and Transform to pool contracts.
 */
using UnityEngine;

namespace FactorySystem
{
    public interface IUnityObject
    {
        Behaviour behaviour { get; }
        GameObject gameObject { get; }
        Transform transform { get; }
    }
}
