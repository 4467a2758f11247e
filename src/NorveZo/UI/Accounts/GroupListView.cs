/*
 * Lists the user's groups and pending join applications as pooled GroupEntry rows, and routes to
 * the create, join and edit menus. Start subscribes to the web system's group and
 * outgoing-application events, fills the account labels and draws any cached data. OnEnable
 * requests fresh data each time the view is shown. Both events run Refresh, which ends every
 * current row and rebuilds the list from the web system's cached collections. Opening a group
 * hands its id to GroupEditView before the menu switch.
 */
using NorveZo.Systems;
using NorveZo.Systems.Web;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using TMPro;
using UI.Menu;
using UnityEngine;
using Utils;

namespace NorveZo.UI.Accounts
{
    public class GroupListView : SerializedMonoBehaviour
    {
        public MenuController Controller;
        public GroupEditView GroupEdit;
        public Menu GroupMenu;
        public Menu GroupCreation;
        public Menu GroupJoin;
        /// <summary>
        /// In student mode, outgoing applications are fetched and every group is listed. Otherwise
        /// only groups where the user is a local admin appear.
        /// </summary>
        public bool StudentMode;

        private List<GroupEntry> _entries = new List<GroupEntry>();
        
        /// <summary>
        /// Unity calls OnEnable before Start on first activation, so the first requests go out
        /// before these handlers subscribe. The Refresh at the end of Start draws whatever data is
        /// already cached.
        /// </summary>
        private void Start()
        {
            var webSystem = AppSystems.Instance.WebSystem;
            webSystem.OnGetGroups += OnGetGroups;
            webSystem.OnGetOutgoingApplicationsSuccess += OnGetGroups;
            Username.text = webSystem.UserProfile.DisplayName;
            // A null contact list shows an empty email; otherwise the first address is shown.
            Email.text = webSystem.UserProfile.ContactEmailAddresses != null ? webSystem.UserProfile.ContactEmailAddresses[0].EmailAddress : "";
            Refresh();
        }

        /// <summary>
        /// Public so GroupEntry can call it to reload after a failed application removal.
        /// </summary>
        public void OnEnable()
        {
            AppSystems.Instance.WebSystem.GetGroups(false);
            if (StudentMode)
            {
                AppSystems.Instance.WebSystem.GetOutgoingApplications();
            }
        }

        private void OnDestroy()
        {
            var webSystem = AppSystems.Instance.WebSystem;
            webSystem.OnGetGroups -= OnGetGroups;
            webSystem.OnGetOutgoingApplicationsSuccess -= OnGetGroups;
        }

        public void OnClickCreateGroup()
        {
            Controller.SwitchTo(GroupCreation);
        }

        public void OnClickJoinGroup()
        {
            Controller.SwitchTo(GroupJoin);
        }

        public void Refresh()
        {
            // Rows go back to the pool before new ones are taken, so repeated refreshes do not
            // leave old rows under Root.
            foreach (var entry in _entries)
            {
                entry.End();
            }
            _entries.Clear();
            if (AppSystems.Instance.WebSystem.OutgoingApplications != null)
            {
                // Applications are parented first, so they come before the groups among Root's
                // children.
                foreach (var application in AppSystems.Instance.WebSystem.OutgoingApplications)
                {

                    var newEntry = (GroupEntry)FactorySystem.MarshallFactory.GetPooledObject(ButtonPrefab);
                    newEntry.transform.SetParent(Root);
                    newEntry.Begin(new GroupEntry.GroupEntryProperties
                    {
                        GroupID = application.Group,
                        Reference = this,
                        IsApplication = true
                    });
                    _entries.Add(newEntry);
                }
            }

            if (AppSystems.Instance.WebSystem.Groups != null)
            {
                foreach (var pair in AppSystems.Instance.WebSystem.Groups)
                {
                    if (pair.Value.IsLocalAdmin || StudentMode)
                    {
                        var newEntry = (GroupEntry)FactorySystem.MarshallFactory.GetPooledObject(ButtonPrefab);
                        newEntry.transform.SetParent(Root);
                        newEntry.Begin(new GroupEntry.GroupEntryProperties
                        {
                            GroupData = pair.Value,
                            Reference = this,
                            IsApplication = false,
                        });
                        _entries.Add(newEntry);
                    }
                }
            }
        }

        public void OpenGroup(Systems.Web.PlayFabWebSystem.GroupDataSet groupData)
        {
            OpenGroup(groupData.GroupID);
        }

        /// <summary>
        /// GroupEdit is loaded before the menu switch, so the edit view already holds the group
        /// when it is shown.
        /// </summary>
        public void OpenGroup(EntityKeyWrapper groupID)
        {
            GroupEdit.OpenGroup(groupID);
            Controller.SwitchTo(GroupMenu);
        }

        public Transform Root;
        public TMP_Text Username;
        public TMP_Text Email;
        public GroupEntry ButtonPrefab;
        /// <summary>
        /// Handles both the group event and the outgoing-application event; either one triggers a
        /// full rebuild.
        /// </summary>
        private void OnGetGroups()
        {
            Refresh();
        }
    }
}
