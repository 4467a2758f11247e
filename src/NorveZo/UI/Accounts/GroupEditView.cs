/*
 * Shows one group's name, id and members, and switches the controls between the admin and member
 * layouts. OpenGroup stores the group, fills the header from the web system's cached data and
 * requests the members. The members event then calls Refresh, but only for the current group.
 * Refresh rebuilds pooled entries for pending applications and then for regular members. Entries
 * go back to the pool on every refresh and when the view is disabled. Re-enabling the view
 * rebuilds them if a group is already open.
 */
using System;
using System.Collections.Generic;
using NorveZo.Systems;
using NorveZo.Systems.Web;
using PlayFab.GroupsModels;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI.Accounts
{
    public class GroupEditView : SerializedMonoBehaviour
    {
        [NonSerialized] public EntityKeyWrapper CurrentGroup;
        public TMP_Text Name;
        public Button NameButton;
        public UneditableInputField ID;
        public GameObject QRCode;
        public GameObject DeleteButton;
        public GameObject LeaveButton;
        public GroupMemberEntry Prefab;
        public Transform Root;
        
        public KickFromGroupPopup KickPopup;
        
        /// <summary>
        /// Pooled entries currently shown, kept so DisableAll can End them and empty both lists
        /// before the next rebuild.
        /// </summary>
        List<GroupMemberEntry> applications = new List<GroupMemberEntry>();
        List<GroupMemberEntry> regulars = new List<GroupMemberEntry>();

        void OnEnable()
        {
            SingletonScriptableObject<AppSystems>.Instance.WebSystem.OnGetMembers += OnGetMembers;

            // Skipped until OpenGroup has set a group, since Refresh indexes Groups by this key.
            if (CurrentGroup != default)
                Refresh();
        }

        void OnDisable()
        {
            SingletonScriptableObject<AppSystems>.Instance.WebSystem.OnGetMembers -= OnGetMembers;
            DisableAll();
        }

        public void ShowKickPopup(GroupMemberEntry groupMemberEntry, string entityKeyId) {
            KickPopup.Show(groupMemberEntry, Name.text, entityKeyId);
        }

        public void OpenGroup(EntityKeyWrapper group)
        {
            CurrentGroup = group;
            var webSystem = SingletonScriptableObject<AppSystems>.Instance.WebSystem;
            var groupData = webSystem.Groups[CurrentGroup];

            var name = groupData.GroupName;
            // Cuts a fixed six-character suffix off the stored name, then trims spaces; a
            // 12-character name keeps its first 6 characters. Names shorter than six characters
            // make Substring throw.
            var trimmed = name.Substring(0, name.Length - 6).Trim();
            
            Name.text = trimmed;

            // Admins see the QR code and id field, get delete instead of leave, and can press the
            // name button; other members get the reverse.
            if (groupData.IsLocalAdmin)
            {
                QRCode.SetActive(true);
                ID.gameObject.SetActive(true);
                ID.SetValue(groupData.GroupID.ID);
                LeaveButton.SetActive(false);
                DeleteButton.SetActive(true);
                NameButton.interactable = true;
            }
            else
            {
                QRCode.SetActive(false);
                ID.gameObject.SetActive(false);
                LeaveButton.SetActive(true);
                DeleteButton.SetActive(false);
                NameButton.interactable = false;
            }

            webSystem.GetGroupMembersChained(CurrentGroup);
        }

        void OnGetMembers(EntityKeyWrapper entityKey)
        {
            // The event names the group it belongs to, so responses for any other group are
            // ignored.
            if (entityKey == CurrentGroup)
                Refresh();
        }

        void Refresh()
        {
            // Returns the previous entries first, so repeated refreshes do not stack duplicate
            // rows.
            DisableAll();
            var webSystem = SingletonScriptableObject<AppSystems>.Instance.WebSystem;
            // Applications are added before members; a null table, or no entry for this group,
            // skips them.
            if (webSystem.IncomingApplications != null)
                if (webSystem.IncomingApplications.TryGetValue(CurrentGroup, out var incoming))
                {
                    foreach (var application in incoming)
                    {
                        var entry = FactorySystem.MarshallFactory.GetPooledObject(Prefab) as GroupMemberEntry;
                        entry.transform.SetParent(Root);
                        entry.Begin(new GroupMemberEntry.GroupMemberEntryProperties()
                        {
                            Entity = application.Entity,
                            IsApplication = true,
                            Reference = this,
                            Group = CurrentGroup
                        });
                        applications.Add(entry);
                    }
                }

            // Indexing Groups requires the group to still be in the table; a null member list
            // shows no members.
            var members = webSystem.Groups[CurrentGroup].Members;
            if (members != null)
            {
                foreach (var member in members)
                {
                    var entry = FactorySystem.MarshallFactory.GetPooledObject(Prefab) as GroupMemberEntry;
                    entry.transform.SetParent(Root);
                    entry.Begin(new GroupMemberEntry.GroupMemberEntryProperties()
                    {
                        Entity = member,
                        IsApplication = false,
                        Reference = this,
                        Group = CurrentGroup
                    });
                    regulars.Add(entry);
                }
            }
        }

        void DisableAll()
        {
            regulars ??= new List<GroupMemberEntry>();
            applications ??= new List<GroupMemberEntry>();
            foreach (var r in regulars)
                r.End();
            foreach (var a in applications)
                a.End();
            regulars.Clear();
            applications.Clear();
        }
    }
}
