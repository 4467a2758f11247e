/*
 * Lazily loads the asset of a type from a Resources folder, using the type's name as the path. It
 * caches the asset and calls Initialize after each successful load.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Utils
{
    public class SingletonScriptableObject<TSingleton> : SerializedScriptableObject
        where TSingleton : SingletonScriptableObject<TSingleton>
    {
        private static TSingleton _instance;

        public static TSingleton Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                _instance = Resources.Load<TSingleton>(typeof(TSingleton).Name);
                
                if (_instance == null)
                {
                    // Nothing is cached on failure, so the next access tries to load again.
                    return null;
                }

                _instance.Initialize();
                return _instance;
            }
        }

        public virtual void Initialize() {}
    }
}
