/*
 * An empty subclass that inherits all its storage behaviour from I2BasePersistentStorage
 * unchanged.
 */
namespace I2.Loc
{
    public class I2CustomPersistentStorage : I2BasePersistentStorage
    {
    }
}
