/*
 * Opens a module from the edit-mode list: ShowModule makes it the data system's current module,
 * then switches the controller to the editor menu.
 */
using NorveZo.Data.Module;
using NorveZo.Systems;
using UI.Menu;
using UnityEngine;
using Utils;

namespace NorveZo.UI.EditMode
{
    public class ModuleListView : MonoBehaviour
    {
        public MenuController Controller;
        public Menu EditorMenu;

        public void ShowModule(ModuleData moduleData)
        {
            SingletonScriptableObject<AppSystems>.Instance.DataSystem.SetCurrentModule(moduleData);
            Controller.SwitchTo(EditorMenu);
        }
    }
}
