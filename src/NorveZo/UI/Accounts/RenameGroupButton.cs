/*
 * Opens the rename popup for the group currently shown in GroupEdit, passing its cached name and
 * key. The key must be present in the web system's groups.
 */
using UnityEngine;
using UI.Menu;

namespace NorveZo.UI.Accounts
{
    public class RenameGroupButton : MonoBehaviour
    {
        public GroupEditView GroupEdit;
        public RenameGroupPopup Popup;

        public void OnClick()
        {
            var groupName = Systems.AppSystems.Instance.WebSystem.Groups[GroupEdit.CurrentGroup].GroupName;
            Popup.Show(groupName, GroupEdit.CurrentGroup);
        }
    }
}
