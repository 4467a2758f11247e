/*
 * Turns module and page enabled flags on and off and persists each change. With no group selected,
 * the change goes to disk through SaveSystem; otherwise the state is serialized and stored in the
 * web system as the current group's modification. Change events carry the affected ID and fire
 * after the new state is persisted. Web-side changes also raise DirtyStateChange(true).
 */
using System;
using System.Linq;
using NorveZo.Data;
using NorveZo.Data.Page;
using NorveZo.Systems.Data;
using NorveZo.Serialization;
using NorveZo.Systems.Web;
using Utils;

namespace NorveZo.Systems.EditMode
{
	public class EditModeSystem : IEditModeSystem
	{
		private IDataSystem m_dataSystem;

		/// <summary>
		/// Dirty means logged in, with at least one stored group modification that differs from
		/// that group's GroupData in the web system.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				var webSystem = SingletonScriptableObject<AppSystems>.Instance.WebSystem;
				return webSystem.IsLoggedIn && webSystem.GroupModifications
					.Any(pair => pair.Value != webSystem.Groups[pair.Key].GroupData);
			}
		}

		public EventSet<int> PageActiveStateChange { get; } = new EventSet<int>();
		public EventSet<int> ModuleActiveStateChange { get; } = new EventSet<int>();

		public event Action<bool> DirtyStateChange;

		/// <summary>
		/// Must be called before SetModuleActive or SetPageActive, which read the current group
		/// from m_dataSystem.
		/// </summary>
		public void Initialize(IDataSystem dataSystem)
		{
			m_dataSystem = dataSystem;
		}

		public void SetModuleActive(int moduleID, bool state)
		{
			if (!ModuleIDSet.Instance.IDsToSet.TryGetValue(moduleID, out var module)) return;

			// Without a group the state argument is ignored and the call can only enable a module.
			// An already enabled module returns early, without saving or raising events.
			if (m_dataSystem.CurrentGroup == default)
			{
				if (module.IsEnabled) return;

				module.IsEnabled = true;
				SingletonScriptableObject<AppSystems>.Instance.SaveSystem.Save();
				
				ModuleActiveStateChange?.Raise(moduleID);
			}
			else
			{
				if (module.IsEnabled == state) return;

				module.IsEnabled = state;
				var data = SingletonScriptableObject<AppSystems>.Instance.Serializer.Serialize();
				SingletonScriptableObject<AppSystems>.Instance.WebSystem.SetGroupModification(m_dataSystem.CurrentGroup,
					data);
				
				ModuleActiveStateChange?.Raise(moduleID);
				DirtyStateChange?.Invoke(true);
			}
		}

		/// <summary>
		/// Unknown IDs and unchanged state return without saving or raising events. Unlike modules,
		/// pages honour state in both branches.
		/// </summary>
		public void SetPageActive(int pageID, bool state)
		{
			if (!PageIDSet.Instance.IDsToSet.TryGetValue(pageID, out var page)) return;

			if (page.IsEnabled == state) return;

			page.IsEnabled = state;
			if (m_dataSystem.CurrentGroup == default)
			{
				SingletonScriptableObject<AppSystems>.Instance.SaveSystem.Save();
				PageActiveStateChange?.Raise(pageID);
			}
			else
			{
				var data = SingletonScriptableObject<AppSystems>.Instance.Serializer.Serialize();
				SingletonScriptableObject<AppSystems>.Instance.WebSystem.SetGroupModification(m_dataSystem.CurrentGroup,
					data);
				PageActiveStateChange?.Raise(pageID);
				DirtyStateChange?.Invoke(true);
			}
		}
	}
}
