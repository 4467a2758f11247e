/*
 * Declares an app system that toggles an FPS limit and reports its state.
 */
using UnityEngine;

namespace NorveZo.Systems.Performance
{
    public interface IPerformanceSystem : IAppSystem
    {
        bool IsLimitOn { get; }
        void Initialize();
        void SetFPSLimit(bool on);
    }
}
