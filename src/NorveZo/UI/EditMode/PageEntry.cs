/*
 * Pooled list entry for one page. Begin binds the main toggle to the shared group, sets the title
 * and enabled state, subscribes to data-system change events and briefly enables the size fitter.
 * End clears the main toggle and unsubscribes. Selecting the entry shows its page and refreshes
 * the playmode buttons, while the second toggle turns the page on or off.
 */
using UnityEngine;
using FactorySystem;
using I2.Loc;
using UnityEngine.UI;
using NorveZo.Systems;
using NorveZo.UI.Content;
using Utils;
using UnityEngine.EventSystems;
using NorveZo.UI.Accounts;

namespace NorveZo.UI.EditMode
{
    public class PageEntry : PooledObject<PageEntry.PageViewProperties>
    {
        public class PageViewProperties : IPooledObjectProperties
        {
            public string TitleTerm;
            public NorveZo.Data.Page.PageData Page;
            
            public ToggleGroup Group;

            public ContentWindowView ContentReference;
            public GroupsDropdown DropdownReference;
            public PlaymodeController PlaymodeController;
        }

        public Localize Title;
        
        public Toggle MainToggle;
        public Toggle Toggle;

        public ContentSizeFitter fitter;

        public SetChapterTextProperties SetChapterText;

        public void SimulateClick()
        {
            // Sends a synthetic pointer click, so the toggle goes through the same path as a user
            // click.
            MainToggle.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        public void OnClick(bool value)
        {
            // Only the switch to on opens the page; the off event from a group change is ignored.
            if (value)
                OnClick();
        }

        public void OnClick()
        {
            Properties.ContentReference.ShowPage(Properties.Page);
            Properties.PlaymodeController.RefreshButtons();
        }

        public void OnToggle(bool value)
        {
            var pageID = SingletonScriptableObject<NorveZo.Data.PageIDSet>.Instance.SetToIDs[Properties.Page];
            SingletonScriptableObject<AppSystems>.Instance.EditModeSystem.SetPageActive(pageID, value);
            OnChange();
        }

        protected override void OnBegin()
        {
            base.OnBegin();

            transform.localScale = Vector3.one;
            MainToggle.group = Properties.Group;
            
            Title.Term = Properties.TitleTerm;

            // The enable toggle may be unassigned, and the null checks here and in OnChange allow
            // for that.
            if (Toggle != null)
                Toggle.isOn = Properties.Page.IsEnabled;

            SingletonScriptableObject<AppSystems>.Instance.DataSystem.GroupChange += OnChange;
            SingletonScriptableObject<AppSystems>.Instance.DataSystem.OnLoadModuleData += OnChange;

            OnChange();

            fitter.enabled = true;
            // The fitter runs for 0.2 seconds to size the entry, then is switched off.
            Invoke(nameof(DisableFitter), 0.2f);
        }

        protected override void OnEnd()
        {
            base.OnEnd();

            // Resets the selection, so a reused entry does not start out selected.
            MainToggle.isOn = false;

            SingletonScriptableObject<AppSystems>.Instance.DataSystem.GroupChange -= OnChange;
            SingletonScriptableObject<AppSystems>.Instance.DataSystem.OnLoadModuleData -= OnChange;
        }

        private void DisableFitter()
        {
            fitter.enabled = false;
        }

        private void OnChange()
        {
            if (Toggle != null)
                Toggle.SetIsOnWithoutNotify(Properties.Page.IsEnabled);

            if (SetChapterText != null)
                SetChapterText.Set(Properties.Page.IsEnabled);
        }
    }
}
