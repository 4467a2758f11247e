/*
 * Declares an app system that saves, with or without given data, and loads.
 */
using NorveZo.Serialization;

namespace NorveZo.Systems.Save
{
    public interface ISaveSystem : IAppSystem
    {
        void Save();
        void Save(string data);

        void Load();
    }
}
