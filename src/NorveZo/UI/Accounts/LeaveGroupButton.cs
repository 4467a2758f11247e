/*
 * Opens the leave-group confirmation for the group currently shown in GroupEdit, reading its name
 * from the web system's cached groups. The CurrentGroup key has to be present there, or the lookup
 * fails.
 */
using UnityEngine;
using UI.Menu;

namespace NorveZo.UI.Accounts
{
    public class LeaveGroupButton : MonoBehaviour
    {
        public GroupEditView GroupEdit;
        public LeaveGroupPopup Popup;
        public MenuController Controller;
        public Menu DeletePopup;

        public void OnClick()
        {
            Controller.PopupTo(DeletePopup);
            var groupName = Systems.AppSystems.Instance.WebSystem.Groups[GroupEdit.CurrentGroup].GroupName;
            Popup.Show(groupName, GroupEdit.CurrentGroup);
        }
    }
}
