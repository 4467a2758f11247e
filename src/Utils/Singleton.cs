using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Singleton base class that is prepared to handle Unity objects.
    /// </summary>
    public abstract class Singleton<T> : FixedBehaviour where T : class
    {
        /// <summary>
        /// Is this <see cref="GameObject"/> persistent?
        /// </summary>
        public bool IsPersistent;

        /// <summary>
        /// Should new instances replace older instances of the same singleton when found.
        /// </summary>
        public bool ReplaceWithNewest = false;

        /// <summary>
        /// Static instance of this singleton.
        /// </summary>
        public static T Instance { get; private set; } = null;

        /// <summary>
        /// Only the instance that owns Instance clears it, so destroying a rejected duplicate
        /// leaves the owner registered.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if ((object)Singleton<T>.Instance == (object)this)
            {
                Singleton<T>.Instance = null;
            }
        }

        protected override void OnAwake()
        {
            // The first instance wins unless ReplaceWithNewest is set. The duplicate's whole
            // GameObject is destroyed immediately.
            if (!ReplaceWithNewest && Singleton<T>.Instance != null && (object)Singleton<T>.Instance != (object)this)
            {
                Object.DestroyImmediate(gameObject);
                return;
            }

            Singleton<T>.Instance = this as T;

            base.OnAwake();
            if (IsPersistent)
            {
                // DontDestroyOnLoad keeps the object across scene loads only if it is a root
                // GameObject.
                Object.DontDestroyOnLoad(gameObject);
            }
        }
    }
}
