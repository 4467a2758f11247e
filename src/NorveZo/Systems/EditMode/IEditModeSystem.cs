/*
 * Declares an app system with a dirty flag and its change event, plus per-id active states for
 * pages and modules, each with its own event set.
 */
using System;
using NorveZo.Systems.Data;
using UnityEngine;

namespace NorveZo.Systems.EditMode
{
    public interface IEditModeSystem : IAppSystem
    {
        event Action<bool> DirtyStateChange;

        bool IsDirty { get; }

        EventSet<int> PageActiveStateChange { get; }
        EventSet<int> ModuleActiveStateChange { get; }

        void Initialize(IDataSystem dataSystem);

        void SetModuleActive(int moduleID, bool state);

        void SetPageActive(int pageID, bool state);
    }
}
