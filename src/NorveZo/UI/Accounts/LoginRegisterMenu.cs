/*
 * Runs the combined login and registration form. OnEnable restores the remember-me state and the
 * saved login. In student mode it skips straight to the success menu when a license is valid or
 * the user is already logged in. LoginRegister saves those preferences, sends a login or register
 * request depending on the login toggle, and shows a loading menu. The success and error handlers
 * are subscribed per request, and whichever runs removes both. Student mode shows loading on
 * LoginController and the result on ParentController; otherwise ParentController handles both.
 */
using I2.Loc;
using NorveZo.Systems;
using PlayFab;
using System.Collections.Generic;
using TMPro;
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;

namespace NorveZo.UI.Accounts
{
    public class LoginRegisterMenu : MonoBehaviour
    {
        public bool StudentMode;
        public Localize ErrorLocalize;
        public TMP_Text ErrorText;
        public TMP_InputField RegisterEmail;
        public TMP_InputField RegisterName;
        public TMP_InputField RegisterPassword;
        public TMP_InputField LoginUsername;
        public TMP_InputField LoginPassword;
        public Toggle RememberToggle;
        public Toggle LoginToggle;
        public Toggle RegisterToggle;
        public MenuController ParentController;
        public MenuController LoginController;
        public Menu LoginMenu;
        public Menu LoadingMenu;
        public Menu SuccessMenu;
        public List<GameObject> LoginObjects;
        public List<GameObject> RegisterObjects;
        public HorizontalOrVerticalLayoutGroup LoginLayout;

        /// <summary>
        /// PlayerPrefs keys: one for the saved login text and one for a 1 or 0 remember-me flag.
        /// </summary>
        private const string LOGIN_KEY = "Login";
        private const string REMEMBER_KEY = "RememberMe";

        private void OnEnable()
        {
            // A missing flag defaults to 0, so remember-me starts off when nothing has been saved.
            RememberToggle.isOn = PlayerPrefs.GetInt(REMEMBER_KEY, 0) == 1;
            if (RememberToggle.isOn)
            {
                LoginUsername.text = PlayerPrefs.GetString(LOGIN_KEY, "");
            }
            if (StudentMode)
            {
                if (AppSystems.Instance.LicenseSystem.IsLicenseValid)
                {
                    // The parent steps back before switching to the success menu. The same pair of
                    // calls follows a successful student login.
                    ParentController.Back();
                    ParentController.SwitchTo(SuccessMenu);
                }
                else if (AppSystems.Instance.WebSystem.IsLoggedIn)
                {
                    ParentController.Back();
                    ParentController.SwitchTo(SuccessMenu);
                }
                else
                {
                    LoginController.SwitchTo(LoginMenu, true);
                    RegisterToggle.isOn = false;
                    LoginToggle.isOn = true;
                }
            }
        }

        public void OnLoginToggle(bool value)
        {
            if (value)
            {
                foreach (var item in RegisterObjects)
                {
                    item.SetActive(false);
                }
                foreach (var item in LoginObjects)
                {
                    item.SetActive(true);
                }
            }
            else
            {
                foreach (var item in LoginObjects)
                {
                    item.SetActive(false);
                }
                foreach (var item in RegisterObjects)
                {
                    item.SetActive(true);
                }
            }
            // Recomputes the vertical layout after objects are shown or hidden, so the form fits
            // the visible fields.
            LoginLayout.SetLayoutVertical();
        }

        public void LoginRegister()
        {
            if (RememberToggle.isOn)
            {
                // In register mode the email is saved, so a later visit pre-fills LoginUsername
                // with that email.
                PlayerPrefs.SetString(LOGIN_KEY, LoginToggle.isOn ? LoginUsername.text : RegisterEmail.text);
            }
            // The flag is written either way. Turning remember-me off keeps the old saved login,
            // but OnEnable no longer restores it.
            PlayerPrefs.SetInt(REMEMBER_KEY, RememberToggle.isOn ? 1 : 0);

            var webSystem = AppSystems.Instance.WebSystem;
            webSystem.OnLoginSuccess += OnLoginSuccess;
            webSystem.OnLoginError += OnLoginError;
            if (LoginToggle.isOn)
            {
                webSystem.LoginUser(LoginUsername.text, LoginPassword.text);
            }
            else
            {
                webSystem.RegisterUser(RegisterEmail.text, RegisterName.text, RegisterPassword.text);
            }
            RegisterPassword.text = "";
            if (StudentMode)
            {
                LoginController.SwitchTo(LoadingMenu);
            }
            else
            {
                ParentController.SwitchTo(LoadingMenu);
            }
        }

        private void OnLoginError(PlayFabErrorCode code)
        {
            var webSystem = AppSystems.Instance.WebSystem;
            webSystem.OnLoginSuccess -= OnLoginSuccess;
            webSystem.OnLoginError -= OnLoginError;
            if (StudentMode)
            {
                // Goes back from the loading menu on the same controller that LoginRegister used
                // to show it.
                LoginController.Back();
            }
            else
            {
                ParentController.Back();
            }
            // Builds the localization term from the enum name; for example, AccountNotFound gives
            // PlayFab/ErrorCode/AccountNotFound.
            ErrorLocalize.Term = "PlayFab/ErrorCode/" + code.ToString();
            ErrorText.enabled = true;
        }

        private void OnLoginSuccess(string email)
        {
            var webSystem = AppSystems.Instance.WebSystem;
            webSystem.OnLoginSuccess -= OnLoginSuccess;
            webSystem.OnLoginError -= OnLoginError;
            if (StudentMode)
            {
                ParentController.Back();
                ParentController.SwitchTo(SuccessMenu);
            }
            else
            {
                ParentController.SwitchTo(SuccessMenu, true);
            }
            // Hides any error left from an earlier failed attempt.
            ErrorText.enabled = false;
        }
    }
}
