/*
 * Confirms removing a member from a group. Show stores the row to act on, displays the member id
 * until the display name arrives, and opens the popup. Accepting closes the popup and calls the
 * row's ExecuteKick. The name subscription is removed when the name arrives or when the popup is
 * disabled.
 */
using UnityEngine;
using UI.Menu;
using Utils;
using NorveZo.Systems;
using TMPro;
using PlayFab.ClientModels;

namespace NorveZo.UI.Accounts
{
    public class KickFromGroupPopup : MonoBehaviour
    {
        public MenuController Controller;
        public Menu Popup;
        public TMP_Text GroupName;
        public TMP_Text MemberName;

        private GroupMemberEntry _member;
        private string _memberID;

        public void Show(GroupMemberEntry member, string groupName, string memberID)
        {
            _member = member;
            _memberID = memberID;
            GroupName.text = groupName;
            MemberName.text = memberID;
            AppSystems.Instance.WebSystem.OnGetMemberName.Add(memberID, OnNameGet);
            AppSystems.Instance.WebSystem.GetMemberName(memberID);
            Controller.SwitchTo(Popup);
        }

        private void OnNameGet(PlayerProfileModel profile)
        {
            MemberName.text = profile.DisplayName;
            AppSystems.Instance.WebSystem.OnGetMemberName.Remove(_memberID, OnNameGet);
        }

        public void OnAccept()
        {
            Controller.Quit();
            _member.ExecuteKick();
        }

        private void OnDisable()
        {
            // Covers a popup that closes before the name lookup answers.
            AppSystems.Instance.WebSystem.OnGetMemberName.Remove(_memberID, OnNameGet);
        }
    }
}
