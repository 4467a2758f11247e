/*
 * Chooses the first screen of the groups popup each time it is enabled: the groups menu when the
 * user is logged in, otherwise the login menu with the login toggle on and the register toggle
 * off.
 */
using NorveZo.Systems;
using Sirenix.OdinInspector;
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;

namespace NorveZo.UI.Accounts
{
    public class GroupsPopupMenu : SerializedMonoBehaviour
    {
        public MenuController Controller;
        public Menu LoginMenu;
        public Menu Groups1stMenu;
        public Toggle LoginToggle;
        public Toggle RegisterToggle;

        private void OnEnable()
        {
            if (AppSystems.Instance.WebSystem.IsLoggedIn)
            {
                Controller.SwitchTo(Groups1stMenu, true);
            }
            else
            {
                Controller.SwitchTo(LoginMenu, true);
                RegisterToggle.isOn = false;
                LoginToggle.isOn = true;
            }
        }
    }
}
