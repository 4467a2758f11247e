/*
 * Base for a ScriptableObject factory that maps each enum key to a prefab and keeps one list of
 * instances per key. The first read of Instance loads the singleton from Resources under the
 * concrete type's name and builds an empty pool for every prefab key. Get then reuses a Free
 * instance or instantiates the prefab. CleanupPools destroys every pooled object and clears the
 * singleton, so the next Instance read loads and initialises it again.
 */
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Assertions;

namespace FactorySystem
{
    public abstract class SingletonFactory<TEnum,TSingleton> : SerializedScriptableObject, IFactory<TEnum> where TSingleton : SingletonFactory<TEnum,TSingleton>
    {
        /// <summary>
        /// Not serialized, so a null value makes the next Instance read reload the asset.
        /// </summary>
        [System.NonSerialized]
        static TSingleton                                       instance;
        /// <summary>
        /// Filled by Odin serialization from the asset, and its keys decide which pools InitPools
        /// creates.
        /// </summary>
        [OdinSerialize]
        Dictionary<TEnum, IPooledObject>                        prefabs;
        

        public  static TSingleton                                Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = 
                        Resources.Load<TSingleton>($"{typeof(TSingleton).Name}");

                    if (instance != null)
                        InitPools();
                }

                return instance;
            }
            // Assigning directly skips InitPools, so Pools stays as it is on the assigned object.
            set => instance = value;
        }
        
        
        
        public Dictionary<TEnum, List<IPooledObject>>           Pools   { get; private set; }
        public Dictionary<TEnum, IPooledObject>                 Prefabs => prefabs;



        #region Static Methods
        
        public static IPooledObject                             GetObject(TEnum type)
        {
            return Instance.Get(type);
        }
        
        #endregion
        

        #region Interface Methods
        
        /// <summary>
        /// Indexing Pools throws for a key that has no pool. That covers keys absent from prefabs
        /// and keys removed below after an invalid prefab.
        /// </summary>
        public IPooledObject                                    Get(TEnum type)
        {
            // clear destroyed items
            Pools[type].RemoveAll(item => item==null || item.behaviour == null);
            
            IPooledObject newInstance = null;
            
            // The first Free instance is returned without changing its Free flag.
            foreach(var pooled in Pools[type])
                if(pooled.Free)
                {
                    newInstance = pooled;
                    return newInstance;
                }
   
            var prefab = prefabs[type];
            // A missing prefab or behaviour drops that key's pool. Later Get calls for the same
            // key then throw at the Pools lookup above instead of logging again.
            if (prefab == null || prefab.behaviour == null)
            {
                Debug.LogError($"Removing invalid [<b>{type.ToString()}</b>] from factory [<b>{typeof(TSingleton).Name}</b>]", this);
                Pools.Remove(type);
                return null;
            }
            
            // The copy is placed at the origin with no rotation, flagged Free and added to its
            // key's pool.
            var instantiation = Instantiate(prefab.behaviour, Vector3.zero, Quaternion.identity);
            if (instantiation is IPooledObject pooledObject)
            {
                newInstance = pooledObject;
                newInstance.Free = true;

                this.Pools[type].Add(newInstance);
            }
            else
            {
                Debug.LogError($"{prefab.behaviour} is not of type IPooledObject");
                return null;
            }

            return newInstance;
        }     
        

        public void CleanupPools()
        {
            foreach(var pool in Pools)
            {
                foreach(var pooledObject in pool.Value)
                {
                    if(pooledObject != null && pooledObject.behaviour != null)
                        DestroyImmediate(pooledObject.gameObject); 
                }
                pool.Value.Clear();

            }
            
            // Clearing both the cached instance and Pools makes the next Instance read reload the
            // asset and rebuild empty pools.
            instance = default(TSingleton);
            Pools = null;
        }

        #endregion
        
        
        
        
        
        /// <summary>
        /// Needs instance to be set already, and adds one empty list per prefab key.
        /// </summary>
        static void InitPools()
        {
            instance.Pools = new Dictionary<TEnum, List<IPooledObject>>();
            foreach (var prefab in instance.prefabs)
            {
                instance.Pools.Add(prefab.Key, new List<IPooledObject>());
            }
        }
    }
}
