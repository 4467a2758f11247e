/*
 * Declares the app system that holds the current group and module. It is initialized with a web
 * system, loads module data per group, switches modules by id or by data, and looks up modules and
 * pages by id.
 */
using System;
using NorveZo.Data.Module;
using NorveZo.Data.Page;
using NorveZo.Systems.Web;
using UnityEngine;

namespace NorveZo.Systems.Data
{
    public interface IDataSystem : IAppSystem
    {
        event Action GroupChange;
        event Action OnLoadModuleData;

        EntityKeyWrapper CurrentGroup { get; }

        ModuleData CurrentModule { get; }

        void Initialize(IWebSystem webSystem);

        void LoadModuleData(EntityKeyWrapper group);

        void SetCurrentGroup(EntityKeyWrapper group);

        void SetCurrentModule(int moduleID);
        void SetCurrentModule(ModuleData data);

        ModuleData GetModuleData(int moduleID);
        PageData GetPageData(int pageID);
    }
}
