/*
 * Tracks the current group and module, and reloads enable state when the group changes or the web
 * system reports new modifications. Loading prefers the group's modifications held by the web
 * system and falls back to the file on disk. Either way the deserializer overwrites module and
 * page flags, and OnLoadModuleData then fires. Lookups by ID go straight to the ID sets.
 */
using System;
using NorveZo.Data;
using NorveZo.Data.Module;
using NorveZo.Data.Page;
using NorveZo.Systems.Save;
using NorveZo.Systems.Web;
using UnityEngine;
using Utils;

namespace NorveZo.Systems.Data
{
	public class DataSystem : IDataSystem
	{
		public EntityKeyWrapper CurrentGroup { get; private set; }
		public ModuleData CurrentModule { get; private set; }

		public event Action GroupChange;
		public event Action OnLoadModuleData;

		/// <summary>
		/// Must run before web modification events can trigger reloads for the current group.
		/// </summary>
		public void Initialize(IWebSystem webSystem)
		{
			webSystem.OnGetModuleModifications += OnGetModuleModifications;
		}

		public void LoadModuleData(EntityKeyWrapper group)
		{
			var webSystem = SingletonScriptableObject<AppSystems>.Instance.WebSystem;
			var saveSystem = SingletonScriptableObject<AppSystems>.Instance.SaveSystem;

			// Web data is used only when logged in, a non-default group is set and the web system
			// holds modifications for it; anything else loads from disk.
			if (webSystem.IsLoggedIn && group != default && webSystem.GroupModifications.ContainsKey(group))
			{
				Debug.Log("Loading data from web");
				var modifications = webSystem.GroupModifications[group];
				SingletonScriptableObject<AppSystems>.Instance.Deserializer.Deserialize(modifications);
				OnLoadModuleData?.Invoke();
			}
			else
			{
				Debug.Log("Loading data from disk");
				saveSystem.Load();
				OnLoadModuleData?.Invoke();
			}
		}

		public void SetCurrentGroup(EntityKeyWrapper group)
		{
			// Setting the same group again skips both the reload and GroupChange. When the group
			// does change, GroupChange fires after loading, so listeners see the new flags.
			if (CurrentGroup == group) return;

			CurrentGroup = group;
			SingletonScriptableObject<AppSystems>.Instance.DataSystem.LoadModuleData(group);
			GroupChange?.Invoke();
		}

		public void SetCurrentModule(int moduleID)
		{
			CurrentModule = GetModuleData(moduleID);
		}

		public void SetCurrentModule(ModuleData data)
		{
			CurrentModule = data;
		}

		/// <summary>
		/// Returns null for an ID that isn't registered, and SetCurrentModule(int) then clears the
		/// current module.
		/// </summary>
		public ModuleData GetModuleData(int moduleID)
		{
			if (!ModuleIDSet.Instance.IDsToSet.TryGetValue(moduleID, out var module)) return null;

			return module;
		}

		public PageData GetPageData(int pageID)
		{
			if (!PageIDSet.Instance.IDsToSet.TryGetValue(pageID, out var page)) return null;

			return page;
		}

		private void OnGetModuleModifications()
		{
			LoadModuleData(CurrentGroup);
		}
	}
}
