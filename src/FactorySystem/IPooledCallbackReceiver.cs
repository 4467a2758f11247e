/*
 * Declares begin and end callbacks, where begin receives the pooled object.
 */
namespace FactorySystem
{
    public interface IPooledCallbackReceiver
    {
        void OnBegin(IPooledObject pooledObject);
        void OnEnd();
    }
}
