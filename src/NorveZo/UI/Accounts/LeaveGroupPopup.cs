/*
 * Confirms leaving a group and waits for the result. Show fills in the group name and id.
 * Accepting sends LeaveGroup and shows a loading menu. On success, the handler unsubscribes,
 * closes this popup's controller and steps the parent menu back out of the group.
 */
using PlayFab.GroupsModels;
using UnityEngine;
using UI.Menu;
using Utils;
using NorveZo.Systems;
using TMPro;

namespace NorveZo.UI.Accounts
{
    public class LeaveGroupPopup : MonoBehaviour
    {
        public TMP_Text GroupName;
        public TMP_Text GroupCode;
        public MenuController Parent;
        public MenuController Controller;
        public Menu Popup;
        public Menu Loading;
        private EntityKey entity;

        private void OnDestroy()
        {
            // Removes the handler in case the popup is destroyed while a leave request is still
            // pending.
            AppSystems.Instance.WebSystem.OnRemoveMemberSuccess -= OnLeaveGroup;
        }

        public void Show(string groupName, EntityKey key)
        {
            entity = key;
            GroupName.text = groupName;
            GroupCode.text = key.Id;
            Controller.SwitchTo(Popup);
        }

        public void OnAccept()
        {
            // Subscribed only while leaving, so a kick by an admin does not close this popup.
            AppSystems.Instance.WebSystem.OnRemoveMemberSuccess += OnLeaveGroup;
            AppSystems.Instance.WebSystem.LeaveGroup(entity);
            Controller.SwitchTo(Loading);
        }

        private void OnLeaveGroup()
        {
            AppSystems.Instance.WebSystem.OnRemoveMemberSuccess -= OnLeaveGroup;
            Controller.Quit();
            Parent.Back();
        }
    }
}
