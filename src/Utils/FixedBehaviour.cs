/*
 * Base class that runs OnAwake at most once per lifetime, whether triggered by Unity's Awake or
 * earlier through FixedAwake.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Utils
{
    public class FixedBehaviour : SerializedMonoBehaviour
    {
        /// <summary>
        /// Not serialized, so the guard starts false for each loaded instance.
        /// </summary>
        [System.NonSerialized]
        private bool _awakeCalled = false;

        private void Awake()
        {
            if (_awakeCalled) return; //Prevent double awake.
            if (this == null) return; //Don't awake the object if it is destroyed.
            _awakeCalled = true;
            OnAwake();
        }

        /// <summary>
        /// Derived overrides must call base to keep resetting the guard.
        /// </summary>
        protected virtual void OnDestroy() => _awakeCalled = false;

        public void FixedAwake() => Awake();

        protected virtual void OnAwake()
        {

        }
    }
}
