/*
 * Drives the license entry screen. On enable it shows the loading menu, the input menu or the next
 * controller, depending on the license system's state. It builds a key from four input fields and
 * hands it to the license system. Success and error events, subscribed in Start, either move on to
 * the next controller or go back from the loading menu. OnSuccess unsubscribes both handlers
 * itself, so the screen leaves only once.
 */
using NorveZo.Systems;
using NorveZo.Systems.License;
using Sirenix.OdinInspector;
using System.Linq;
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI
{
    public class LicenseScreenMenu
    : SerializedMonoBehaviour
    {
        public MenuController Controller;
        public Menu LoadingMenu;
        public Menu InputMenu;
        public Tooltip[] InputFields;
        public Button AcceptButton;
        public MenuController NextController;
        public Menu NextMenu;

        void Start()
        {
            ILicenseSystem system = SingletonScriptableObject<AppSystems>.Instance.LicenseSystem;
            system.OnSuccess += OnSuccess;
            system.OnError += OnError;
        }

        void OnDestroy()
        {
            ILicenseSystem system = SingletonScriptableObject<AppSystems>.Instance.LicenseSystem;
            system.OnSuccess -= OnSuccess;
            system.OnError -= OnError;
        }

        private void OnEnable()
        {
            var licenseSystem = SingletonScriptableObject<AppSystems>.Instance.LicenseSystem;
            // A running check takes priority over validity, so the loading menu shows first.
            // clear=true drops earlier history so that Back cannot return past it.
            if (licenseSystem.IsLicenseChecking)
            {
                Controller.SwitchTo(LoadingMenu, true);
            }
            else if (licenseSystem.IsLicenseValid)
            {
                GoToNext();
            }
            else
            {
                Controller.SwitchTo(InputMenu, true);
            }
        }

        public void ValidateInput()
        {
            AcceptButton.interactable = InputFields.All(item => item.ValidateAll());
        }

        public void RegisterLicense()
        {
            if (!InputFields.All(item => item.ValidateAll()))
            {
                return;
            }

            // The four texts are joined with dashes; e.g. "AB12", "CD34", "EF56" and "GH78" become
            // "AB12-CD34-EF56-GH78". Indices 0 to 3 are read directly, so InputFields needs at
            // least four entries.
            var licenseKey = InputFields[0].Provider.GetText() + "-"
                + InputFields[1].Provider.GetText() + "-"
                + InputFields[2].Provider.GetText() + "-"
                + InputFields[3].Provider.GetText();

            licenseKey = licenseKey.Trim();

            Debug.Log("License entered");
            var licenseSystem = SingletonScriptableObject<AppSystems>.Instance.LicenseSystem;

            // clear=false pushes the input menu onto the stack, so Back in OnError returns to it.
            Controller.SwitchTo(LoadingMenu, false);
            licenseSystem.RegisterLicense(licenseKey);
        }

        void GoToNext()
        {
            // Quit hides this controller's menus before the next controller takes over.
            Controller.Quit();
            NextController.SwitchTo(NextMenu);
        }

        void OnError(string error)
        {
            Controller.Back();
        }

        void OnSuccess()
        {
            SingletonScriptableObject<AppSystems>.Instance.LicenseSystem.OnSuccess -= OnSuccess;
            SingletonScriptableObject<AppSystems>.Instance.LicenseSystem.OnError -= OnError;

            GoToNext();
        }
    } // LicenseScreenMenu
} // NorveZo.UI
