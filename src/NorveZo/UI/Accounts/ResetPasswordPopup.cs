/*
 * Drives a password reset across three menus. Show opens the input popup. OnAccept sends the
 * entered text to the web system and switches to the loading menu. The web system's events then
 * decide the end: success switches to the success menu, and any error code just goes back.
 */
using NorveZo.Systems;
using PlayFab;
using TMPro;
using UI.Menu;
using UnityEngine;

namespace NorveZo.UI.Accounts {
    public class ResetPasswordPopup : MonoBehaviour {
        public MenuController Controller;
        public Menu Popup;
        public Menu Loading;
        public Menu Success;
        public TMP_InputField Input;

        /// <summary>
        /// The handlers stay subscribed for the object's whole lifetime, so results still arrive
        /// while the popup is inactive.
        /// </summary>
        private void Awake() {
            AppSystems.Instance.WebSystem.OnResetPasswordSuccess += OnResetPass;
            AppSystems.Instance.WebSystem.OnResetPasswordError += OnResetPasswordError;
        }

        private void OnDestroy() {
            AppSystems.Instance.WebSystem.OnResetPasswordSuccess -= OnResetPass;
            AppSystems.Instance.WebSystem.OnResetPasswordError -= OnResetPasswordError;
        }

        public void Show() {
            Controller.SwitchTo(Popup);
        }

        public void OnAccept() {
            AppSystems.Instance.WebSystem.ResetPassword(Input.text);
            Controller.SwitchTo(Loading);
        }


        private void OnResetPasswordError(PlayFabErrorCode error) {
            // The error code is not shown; the user only sees the menu controller step back.
            Controller.Back();
        }

        private void OnResetPass() {
            Controller.SwitchTo(Success);
        }
    }
}
