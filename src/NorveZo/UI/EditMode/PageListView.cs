/*
 * Rebuilds the current module's page list on every enable. It turns the group off, ends and
 * unregisters the old entries, then creates one pooled PageEntry per page from that page's prefab
 * and selects the first one. SetToggleAtIndex selects by position and ignores indexes out of
 * range.
 */
using System.Collections.Generic;
using FactorySystem;
using NorveZo.Systems;
using NorveZo.UI.Content;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI.EditMode
{
    public class PageListView : SerializedMonoBehaviour
    {
        private List<PageEntry> pool = new List<PageEntry>();

        public ContentWindowView ContentWindow;
        public ToggleGroup Group;

        public PlaymodeController Controls;

        void OnEnable()
        {
            if (pool == null)
                pool = new List<PageEntry>();

            Group.SetAllTogglesOff();

            foreach (var item in pool)
            {
                item.End();
                Group.UnregisterToggle(item.MainToggle);
            }

            pool.Clear();

            var module = SingletonScriptableObject<AppSystems>.Instance.DataSystem.CurrentModule;

            for (int i = 0; i < module.Pages.Count; i++)
            {
                var pageData = module.Pages[i];
                
                // The cast expects each page prefab's pool to return a PageEntry.
                var entry = (PageEntry)MarshallFactory.GetPooledObject(pageData.Prefab);
                entry.transform.SetParent(transform);
                entry.transform.SetAsLastSibling();
                
                entry.Begin(new PageEntry.PageViewProperties()
                {
                    TitleTerm = pageData.Title, 
                    ContentReference = ContentWindow,
                    Page = pageData, 
                    Group = Group,
                    PlaymodeController = Controls
                });
                pool.Add(entry);
            }

            ActivateFirstEntry();

            // The first entry is clicked now, and again after 0.2 seconds, the same delay after
            // which each entry disables its size fitter.
            Invoke(nameof(ActivateFirstEntry), 0.2f);
        }

        public void SetToggleAtIndex(int index)
        {
            if (0 <= index && index < pool.Count)
            {
                // Passing false turns the other toggles off without invoking their callbacks.
                Group.SetAllTogglesOff(false);
                pool[index].MainToggle.isOn = true;
            }
        }

        private void ActivateFirstEntry()
        {
            if (pool.Count > 0)
            {
                pool[0].SimulateClick();
            }
        }
    }
}
