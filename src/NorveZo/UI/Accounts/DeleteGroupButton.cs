/*
 * Opens the delete confirmation popup and fills it with the current group's name, looked up in the
 * web system's group table by the edit view's key.
 */
using UI.Menu;
using UnityEngine;
using Utils;
using NorveZo.Systems;
using PlayFab.GroupsModels;
using TMPro;

namespace NorveZo.UI.Accounts
{
    public class DeleteGroupButton : MonoBehaviour
    {
        public GroupEditView GroupEdit;
        public DeleteGroupPopup Popup;
        public MenuController Controller;
        public Menu DeletePopup;

        public void OnClick()
        {
            Controller.PopupTo(DeletePopup);
            var name = SingletonScriptableObject<AppSystems>.Instance
                .WebSystem.Groups[GroupEdit.CurrentGroup].GroupName;

            Popup.Show(name, GroupEdit.CurrentGroup);
        }
    }
}
