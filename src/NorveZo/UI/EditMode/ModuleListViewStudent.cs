/*
 * Student module list. ShowModule makes the module current and opens a popup on the current
 * controller. EnterModule closes that popup first, then switches the main controller to the play
 * menu.
 */
using NorveZo.Data.Module;
using NorveZo.Systems;
using UI.Menu;
using UnityEngine;
using Utils;

namespace NorveZo.UI.EditMode
{
    public class ModuleListViewStudent : MonoBehaviour
    {
        public MenuController Controller;
        public Menu PlayMenu;
        public MenuController CurrentController;
        public Menu Popup;

        public void ShowModule(ModuleData moduleData)
        {
            SingletonScriptableObject<AppSystems>.Instance.DataSystem.SetCurrentModule(moduleData);
            CurrentController.PopupTo(Popup);
        }

        public void EnterModule()
        {
            CurrentController.Back();
            Controller.SwitchTo(PlayMenu);
        }
    }
}
