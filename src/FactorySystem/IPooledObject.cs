namespace FactorySystem
{
    /// <summary>
    /// Properties handed to a pooled object when it begins.
    /// </summary>
    public interface IPooledObjectProperties
    {
    }

    /// <summary>
    /// A pooled instance: Free marks whether a factory may hand it out; Begin starts it with its
    /// properties, Execute runs each frame and End returns it to the pool.
    /// </summary>
    public interface IPooledObject : IUnityObject
    {
        bool Free { get; set; }
        void Begin(IPooledObjectProperties properties);
        void Execute();
        void End();
    }
}
