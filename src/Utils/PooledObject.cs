/*
 * Base for pooled components. Begin takes the properties, activates the object and marks it busy;
 * End deactivates it and marks it free. Each step calls a virtual hook for subclasses.
 */
using FactorySystem;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Utils
{
    public class PooledObject<TProps> : SerializedMonoBehaviour, IPooledObject
        where TProps : IPooledObjectProperties
    {
        public Behaviour behaviour => this;
        public bool Free { get; set; }

        protected TProps Properties { get; private set; }

        /// <summary>
        /// Unity calls Update only while the object is active, so a freed object stops executing.
        /// </summary>
        private void Update() => Execute();
        /// <summary>
        /// Destruction goes through End, so OnEnd also runs when the object is destroyed rather
        /// than returned.
        /// </summary>
        private void OnDestroy() => End();

        /// <inheritdoc />
        public void Begin(IPooledObjectProperties properties)
        {
            // The cast throws if properties of a type other than TProps are passed.
            Properties = (TProps) properties;

            gameObject.SetActive(true);
            Free = false;

            OnBegin();
        }

        /// <inheritdoc />
        public void Execute()
        {
            OnExecute();
        }

        /// <inheritdoc />
        public void End()
        {
            gameObject.SetActive(false);
            Free = true;

            OnEnd();
        }

        protected virtual void OnBegin() { }
        protected virtual void OnExecute() { }
        protected virtual void OnEnd() { }
    }
}
