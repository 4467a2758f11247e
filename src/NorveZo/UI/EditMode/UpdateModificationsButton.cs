/*
 * Save button for edit-mode changes. It follows the edit-mode system's dirty flag: when dirty it
 * shows the button and hides the tick, and when clean it does the opposite. Pressing it shows a
 * loader and sends the changes through the web system. Success shows the tick; failure shows the
 * first error code as a localized term and brings the button back.
 */
using System.Collections.Generic;
using I2.Loc;
using NorveZo.Systems;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI.EditMode
{
    public class UpdateModificationsButton : FixedBehaviour
    {
        public GameObject Loader;
        public GameObject Tick;

        public Localize ErrorLocalize;

        private void OnEnable()
        {
            // The false passed here is ignored, because the handler reads IsDirty itself; this
            // refreshes the state on every enable.
            OnDirtyStateChange(false);
        }

        private Button button;

        protected override void OnAwake()
        {
            base.OnAwake();

            button = GetComponent<Button>();

            SingletonScriptableObject<AppSystems>.Instance.EditModeSystem.DirtyStateChange += OnDirtyStateChange;
            
            OnDirtyStateChange(SingletonScriptableObject<AppSystems>.Instance.EditModeSystem.IsDirty);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            SingletonScriptableObject<AppSystems>.Instance.EditModeSystem.DirtyStateChange -= OnDirtyStateChange;
        }

        public void UpdateModifications()
        {
            Loader.SetActive(true);
            button.gameObject.SetActive(false);
                        
            SingletonScriptableObject<AppSystems>.Instance.WebSystem.UpdateModuleModifications(UpdateCompleted, OnError);
        }

        private void OnError(List<PlayFabErrorCode> errors)
        {
            if (ErrorLocalize != null)
            {
                ErrorLocalize.gameObject.SetActive(true);
                // Only the first error code is shown, used as the localization term.
                ErrorLocalize.Term = errors[0].ToString();
            }

            Loader.SetActive(false);
            Tick.SetActive(false);
            button.gameObject.SetActive(true);
        }

        private void UpdateCompleted()
        {
            Loader.SetActive(false);
            // The button stays hidden after success.
            Tick.SetActive(true);
        }

        private void OnDirtyStateChange(bool state)
        {
            var isDirty = SingletonScriptableObject<AppSystems>.Instance.EditModeSystem.IsDirty;
            Tick.SetActive(!isDirty);
            button.gameObject.SetActive(isDirty);
        }

    }
}
