/*
 * Shows one member or pending applicant of a group in the edit view. Applicants get accept and
 * decline buttons; members get a kick button. OnBegin reads the member's master player account id
 * from the entity lineage, shows it, and asks the web system for the display name. Each action
 * changes the row locally first and then sends its request. On any of the three possible errors,
 * OnError asks GroupEditView to reopen the group. Kicking is confirmed in a popup whose accept
 * calls ExecuteKick.
 */
using NorveZo.Systems;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.GroupsModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using EntityKey = PlayFab.GroupsModels.EntityKey;

namespace NorveZo.UI.Accounts
{
    public class GroupMemberEntry : PooledObject<GroupMemberEntry.GroupMemberEntryProperties>
    {
        public class GroupMemberEntryProperties : FactorySystem.IPooledObjectProperties
        {
            public bool IsApplication;
            public EntityWithLineage Entity;
            public GroupEditView Reference;
            public EntityKey Group;
        }

        public TMP_Text Name;
        public Button Accept;
        public Button Decline;
        public Button Kick;

        /// <summary>
        /// entityKey is the key sent in group requests. id is the master account id used for the
        /// name lookup and display.
        /// </summary>
        private EntityKey entityKey;
        private string id;

        public void OnAccept()
        {
            // The applicant is shown as a member before the server confirms. Flipping
            // IsApplication and the buttons here matches what OnBegin sets for a member row.
            Properties.IsApplication = false;
            // Each button is optional, so a prefab may leave any of them unassigned.
            if (Accept != null)
            {
                Accept.gameObject.SetActive(Properties.IsApplication);
            }
            if (Decline != null)
            {
                Decline.gameObject.SetActive(Properties.IsApplication);
            }
            if (Kick != null)
            {
                Kick.gameObject.SetActive(!Properties.IsApplication);
            }
            // Moving the row to the last sibling places the newly accepted member after the rows
            // already present.
            transform.SetAsLastSibling();
            AppSystems.Instance.WebSystem.OnAcceptJoinError += OnError;
            AppSystems.Instance.WebSystem.AcceptGroupApplication(Properties.Group, entityKey);
        }

        public void OnDecline()
        {
            // The row is ended before the request, so it disappears at once. An error reopens the
            // group in the edit view.
            End();
            AppSystems.Instance.WebSystem.OnRemoveApplicationError += OnError;
            AppSystems.Instance.WebSystem.RemoveGroupApplication(Properties.Group, entityKey);
        }

        public void OnKick()
        {
            Properties.Reference.ShowKickPopup(this, id);
        }

        public void ExecuteKick()
        {
            End();
            AppSystems.Instance.WebSystem.OnRemoveMemberError += OnError;
            AppSystems.Instance.WebSystem.RemoveGroupMember(Properties.Group, entityKey, null);
        }

        protected override void OnBegin()
        {
            base.OnBegin();
            transform.localScale = Vector3.one;
            entityKey = Properties.Entity.Key;
            // The lineage must contain a master player account entry. That id stays on screen
            // until OnNameGet replaces it with the display name.
            id = Properties.Entity.Lineage[Systems.Web.PlayFabWebSystem.EntityKeyType.MASTER_PLAYER_ACCOUNT].Id;
            Name.text = id;
            AppSystems.Instance.WebSystem.OnGetMemberName.Add(id, OnNameGet);
            AppSystems.Instance.WebSystem.GetMemberName(id);
            if (Accept != null)
            {
                Accept.gameObject.SetActive(Properties.IsApplication);
            }
            if (Decline != null)
            {
                Decline.gameObject.SetActive(Properties.IsApplication);
            }
            if (Kick != null)
            {
                Kick.gameObject.SetActive(!Properties.IsApplication);
            }
        }

        protected override void OnEnd()
        {
            base.OnEnd();

            AppSystems.Instance.WebSystem.OnGetMemberName.Remove(id, OnNameGet);
        }

        private void OnError(PlayFabErrorCode error)
        {
            // The handler is removed from all three error events, because the row does not track
            // which action subscribed it.
            AppSystems.Instance.WebSystem.OnAcceptJoinError -= OnError;
            AppSystems.Instance.WebSystem.OnRemoveMemberError -= OnError;
            AppSystems.Instance.WebSystem.OnRemoveApplicationError -= OnError;
            Properties.Reference.OpenGroup(Properties.Group);
        }

        private void OnNameGet(PlayerProfileModel profile)
        {
            Name.text = profile.DisplayName;
            // The lookup is one-shot: the handler removes itself once the name arrives.
            AppSystems.Instance.WebSystem.OnGetMemberName.Remove(id, OnNameGet);
        }
    }
}
