/*
 * Module card for edit mode, filled from serialized properties rather than from a pool begin.
 * Awake sets the titles, descriptions, toggle and icon from the module, then subscribes to the
 * data system's group-change and module-load events; OnDestroy unsubscribes. Clicking expands the
 * card, entering opens the module through the list view, and the toggle turns the module on or off
 * through the edit-mode system.
 */
using DuloGames.UI;
using FactorySystem;
using I2.Loc;
using NorveZo.Data;
using NorveZo.Data.Module;
using NorveZo.Systems;
using NorveZo.UI.Animation;
using System;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI.EditMode
{
    public class ModuleEntry : MonoBehaviour
    {
        [Serializable]
        public class ModuleViewProperties : IPooledObjectProperties
        {
            public ModuleData Module;
            public ModuleListView Reference;
        }

        public ModuleViewProperties Properties;

        public Localize[] Title;
        public Localize[] Description;

        public Toggle Toggle;
        public Image Icon;

        public GameObject Checkmark;
        public UIHighlightTransition CheckmarkHighlight;

        [Space]
        public LinearAnimation PanelAnimation;

        public LinearAnimation ShadowAnimation;

        public GameObject[] Clickouts;

        private bool isOn;

        protected void Awake()
        {
            transform.localScale = Vector3.one;

            foreach (var title in Title)
                title.Term = Properties.Module.Title;

            foreach (var desc in Description)
                desc.Term = Properties.Module.Description;
            
            Toggle.isOn = Properties.Module.IsEnabled;
            Icon.sprite = Properties.Module.Icon;

            // Both events resync the checkmark with the module's enabled state. The matching
            // removals in OnDestroy stop the singleton from calling a destroyed card.
            SingletonScriptableObject<AppSystems>.Instance.DataSystem.GroupChange += OnChange;
            SingletonScriptableObject<AppSystems>.Instance.DataSystem.OnLoadModuleData += OnChange;

            // Run once now, so the visuals match the module without waiting for an event.
            OnChange();
        }

        protected void OnDestroy()
        {
            SingletonScriptableObject<AppSystems>.Instance.DataSystem.GroupChange -= OnChange;
            SingletonScriptableObject<AppSystems>.Instance.DataSystem.OnLoadModuleData -= OnChange;
        }

        public void OnClick()
        {
            if (isOn)
            {
                OnClickOut();
                return;
            }

            transform.SetAsLastSibling();

            PanelAnimation.TweenOn(0.1f, onComplete: () => ShadowAnimation.TweenOn(0.1f));
            foreach (var button in Clickouts)
                button.SetActive(true);

            isOn = true;
        }

        public void OnClickOut()
        {
            foreach (var button in Clickouts)
                button.SetActive(false);
            
            ShadowAnimation.TweenOff(0.01f, onComplete: () => PanelAnimation.TweenOff(0.1f));

            isOn = false;
        }

        public void OnEnter()
        {
            Properties.Reference.ShowModule(Properties.Module);
        }

        public void OnToggle(bool value)
        {
            // Maps the module asset to its ID before asking the edit-mode system to change it.
            var moduleID = SingletonScriptableObject<NorveZo.Data.ModuleIDSet>.Instance.SetToIDs[Properties.Module];

            SingletonScriptableObject<AppSystems>.Instance.EditModeSystem.SetModuleActive(moduleID, value);

            // Refreshes the visuals from IsEnabled after the change.
            OnChange();
        }

        private void OnChange()
        {
            var newState = Properties.Module.IsEnabled;
            // Updates the toggle without raising its value-changed event, so a refresh does not
            // count as a user change.
            Toggle.SetIsOnWithoutNotify(newState);
            Checkmark.SetActive(newState);
            CheckmarkHighlight.Refresh();
        }
    }
}
