/*
 * Fills a scroll window with the pooled views for one page. ShowPage ends every view of the
 * previous page, then asks each layout component for a new pooled object. Each one is parented
 * here in layout order and tracked, and the window scrolls to the top before the canvas is
 * rebuilt.
 */
using static NorveZo.Data.Content.ContentComponent;
using NorveZo.Data.Module;
using NorveZo.Data.Page;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Object = UnityEngine.Object;

namespace NorveZo.UI.Content
{
    public class ContentWindowView : SerializedMonoBehaviour
    {
        public ScrollRect scroll;

        private List<FactorySystem.IPooledObject> _active;

        public PageData CurrentPage { get; private set; }

        public void ShowPage(PageData data)
        {
            // The list is created on first use, so ShowPage works even if it was never set.
            if (this._active == null)
                this._active = new List<FactorySystem.IPooledObject>();

            foreach (var item in this._active)
            {
                item.End();
            }

            _active.Clear();

            foreach (var contentComponent in data.Layout)
            {
                var entry = contentComponent.GetObject();
                // Entries that are null or have no behaviour are skipped, so they are never
                // tracked or ended.
                if (entry != null && entry.behaviour != null)
                {
                    entry.transform.SetParent(transform);
                    entry.transform.localScale = Vector3.one;
                    entry.transform.SetAsLastSibling();

                    this._active.Add(entry);

                }
            }

            this.CurrentPage = data;

            // A normalized position of 1 is the top of the scroll view.
            scroll.verticalNormalizedPosition = 1f;
            
            Utils.Utils.RebuildCanvas(this.gameObject);
        }
    }
}
