/*
 * Hands out pooled instances keyed by the hash code of a prefab object. The first request for a
 * prefab creates an empty list in a static dictionary that is built on first use. Later requests
 * reuse a stored instance flagged Free, and only when none is Free do they instantiate a new copy.
 * GetObject and the GetPooledObject extension both reach Internal_GetPooledObject, after
 * ConditionalInit has made sure the dictionary exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FactorySystem
{
    public static class MarshallFactory
    {
        /// <summary>
        /// Maps a prefab's GetHashCode value to every instance created from it. It stays null until
        /// ConditionalInit runs, so reach it only through GetPooledObject.
        /// </summary>
        static Dictionary<int, List<IPooledObject>>     pool;

        public static IPooledObject GetObject(IPooledObject pooledObject)
        {
            return pooledObject.GetPooledObject();
        }

        public static IPooledObject GetPooledObject(this IPooledObject pooledObject)
        {
            ConditionalInit();
            return Internal_GetPooledObject(pooledObject);
        }

        static IPooledObject Internal_GetPooledObject(IPooledObject pooledObject)
        {
            // check for object in the pool
            var hash = pooledObject.GetHashCode();
            List<IPooledObject> pooledObjects;

            // An unknown hash gets a new empty list, so every later step can rely on the entry
            // existing.
            if (pool.ContainsKey(hash))
                pooledObjects = pool[hash];
            else
            {
                pooledObjects = new List<IPooledObject>();
                pool.Add(hash, pooledObjects);
            }

            // remove null items
            pooledObjects.RemoveAll(item => item == null || item.behaviour == null);

            // check for free object
            IPooledObject poolObject = null;
            // The first Free instance is returned as stored, and its Free flag is not changed
            // here.
            foreach (IPooledObject stored in pooledObjects)
            {
                if (stored.Free)
                {
                    poolObject = stored;
                    pool[hash] = pooledObjects;
                    return poolObject;
                }
            }

            // create instance
            if (pooledObject != null && pooledObject.behaviour != null)
            {
                // The copy is placed at the world origin with no rotation, marked Free and added
                // to the list. The same instance may therefore be handed out again while its Free
                // flag stays true.
                if (GameObject.Instantiate(pooledObject.behaviour, Vector3.zero, Quaternion.identity) is IPooledObject po)
                {
                    poolObject = po;                       
                    poolObject.Free = true;
                    pooledObjects.Add(poolObject);
                }
                else
                {
                    Debug.LogError($"{pooledObject.behaviour} is not of type IPooledObject");

                    pool[hash] = pooledObjects;
                    return null;
                }
            }
            else
            {
                // Reached when the prefab's behaviour is missing, so nothing is created and null
                // is returned.
                Debug.LogError($"Incorrect factory setup for {pooledObject.GetType()}");
                
                pool[hash] = pooledObjects;
                return null;
            }

            pool[hash] = pooledObjects;
            return poolObject;
        }
        

        static void ConditionalInit()
        {
            if (pool == null)
                pool = new Dictionary<int, List<IPooledObject>>();
        }
    }
}
