/*
 * Base for a ScriptableObject singleton factory that maps enum keys to prefabs and tracks created
 * and returned instances separately. Pools keeps every instance created per key, while Frees holds
 * those handed back through Return. Get takes from the front of Frees or instantiates the prefab,
 * and in both cases stamps the instance with its key, this factory and Free set to false. Return
 * files an instance once under its Type and flags it Free. CleanupPools destroys everything in
 * both maps and clears the singleton, so the next Instance read reloads the asset.
 */
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace FactorySystem
{
    public abstract class SingletonStackFactory<TEnum,TSingleton> : SerializedScriptableObject, IStackFactory<TEnum> where TSingleton : SingletonStackFactory<TEnum,TSingleton>
    {
        /// <summary>
        /// Not serialized. When it is null, the next Instance read loads the asset named after the
        /// concrete type and builds both maps.
        /// </summary>
        [System.NonSerialized]
        static TSingleton                                       instance;
        [OdinSerialize]
        Dictionary<TEnum, IStackPooledObject<TEnum>>            prefabs;
        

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
            // Assigning directly skips InitPools, leaving Pools and Frees as they are on the
            // assigned object.
            set => instance = value;
        }
        
        
        
        public Dictionary<TEnum, List<IStackPooledObject<TEnum>>> Pools   { get; private set; }
        public Dictionary<TEnum, List<IStackPooledObject<TEnum>>> Frees { get; private set; }
        public Dictionary<TEnum, IStackPooledObject<TEnum>>      Prefabs => prefabs;



        #region Static Methods
        
        public static IStackPooledObject<TEnum>                  GetObject(TEnum type)
        {
            return Instance.Get(type);
        }
        
        #endregion
        

        #region Interface Methods
        
        public IStackPooledObject<TEnum>                         Get(TEnum type)
        {
            //clear destroyed items
            Frees[type].RemoveAll(item => item==null || item.behaviour == null); 
                
            IStackPooledObject<TEnum>   result = null;

            // Frees works first in, first out. For example, after returning A and then B, Get
            // yields A and leaves B at index 0.
            if (Frees[type].Count > 0)
            {
                result = Frees[type][0];
                Frees[type].RemoveAt(0);
                // Type and Factory are set again on reuse, so a later Return finds the right Frees
                // list.
                result.Type = type;
                result.Factory = this;
                result.Free = false;
                
                return result;
            }
                
            // prefabs[type] throws for a key that the asset does not contain.
            var prefab = prefabs[type];
            var newInstance = Instantiate(prefab.behaviour, Vector3.zero, Quaternion.identity);
            if (newInstance is IStackPooledObject<TEnum> created)
            {
                    
                result = created;
                result.Free = false;
                result.Factory = this;
                result.Type = type;

                // Pruning after the add drops destroyed instances from the full list. The new
                // instance stays because it was just created.
                Pools[type].Add(result);
                Pools[type].RemoveAll(item => item==null || item.behaviour == null); //clear destroyed items
                
               
            }
            else
            {
                Debug.LogError($"{prefab.behaviour} is not of type IStackPooledObject");
                return null;
            }
            
            return result;
        }       
        

        public void CleanupPools()
        {
            Debug.Log($"Cleaning up [{typeof(TSingleton).Name}]");
            
            foreach(var pool in Pools)
            {
                foreach(var pooledObject in pool.Value)
                {
                    if(pooledObject != null && pooledObject.behaviour != null)
                        DestroyImmediate(pooledObject.gameObject); 
                }
                pool.Value.Clear();

            }

            // An instance created here and later returned sits in both maps. Once the first loop
            // destroys it, its behaviour compares equal to null here, so it is skipped.
            foreach (var pool in Frees)
            {
                foreach(var pooledObject in pool.Value)
                {
                    if(pooledObject != null && pooledObject.behaviour != null)
                        DestroyImmediate(pooledObject.gameObject); 
                }
                pool.Value.Clear();

            }
                

            instance = default(TSingleton);
            Pools = null;
            Frees = null;
        }
        
        /// <summary>
        /// An instance already in its Frees list is ignored, so returning it twice cannot make Get
        /// hand it out twice. The list is chosen by pooledObject.Type, which Get sets.
        /// </summary>
        public void Return(IStackPooledObject<TEnum> pooledObject)
        {
            if(!Frees[pooledObject.Type].Contains(pooledObject))
            {
                Frees[pooledObject.Type].Add(pooledObject);
                pooledObject.Free = true;
            }
        }
        #endregion
        
        
        
        
        
        /// <summary>
        /// Needs instance to be set already. Gives every prefab key an empty list in both maps so
        /// Get and Return can index them without a missing key.
        /// </summary>
        static void InitPools()
        {
            Debug.Log($"Initializing [{typeof(TSingleton).Name}]");
            
            instance.Pools = new Dictionary<TEnum, List<IStackPooledObject<TEnum>>>();
            instance.Frees = new Dictionary<TEnum, List<IStackPooledObject<TEnum>>>();
            foreach (var prefab in instance.prefabs)
            {
                instance.Pools.Add(prefab.Key, new List<IStackPooledObject<TEnum>>());
                instance.Frees.Add(prefab.Key, new List<IStackPooledObject<TEnum>>());
            }
        }
    }
}
