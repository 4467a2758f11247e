/*
 * Shows one row in the group list: either a group the user can open, or an outgoing join
 * application the user can withdraw. GroupListView takes each row from a pool and calls Begin with
 * its properties. OnBegin picks the mode, and OnEnd removes the name subscription made for
 * application rows. Application rows show the raw group id until the web system reports the name
 * through OnGetGroupName. Withdrawing an application ends the row at once, and the list is rebuilt
 * only if the web system reports an error.
 */
using NorveZo.Systems;
using PlayFab;
using PlayFab.GroupsModels;
using System;
using TMPro;
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI.Accounts
{
    public class GroupEntry : PooledObject<GroupEntry.GroupEntryProperties>
    {
        public class GroupEntryProperties : FactorySystem.IPooledObjectProperties
        {
            public bool IsApplication;
            public Systems.Web.PlayFabWebSystem.GroupDataSet GroupData;
            public EntityKey GroupID;
            public GroupListView Reference;
        }

        public TMP_Text Name;
        public Button MainButton;
        public GameObject OpenImage;
        public GameObject RemoveImage;

        public void OnClick()
        {
            // OnBegin also disables MainButton on application rows. This guard keeps a click from
            // reaching OpenGroup, because GroupListView never sets GroupData on those rows.
            if (Properties.IsApplication)
            {
                return;
            }

            Properties.Reference.OpenGroup(Properties.GroupData);
        }

        public void OnRemove()
        {
            AppSystems.Instance.WebSystem.OnRemoveApplicationError += OnRemoveApplicationError;
            // The applicant key is built from the logged-in user's ID, typed as a title player
            // account, and paired with the group to name the application to remove.
            AppSystems.Instance.WebSystem.RemoveGroupApplication(Properties.GroupID, new EntityKey { Id = AppSystems.Instance.WebSystem.UserEntity.ID, Type = Systems.Web.PlayFabWebSystem.EntityKeyType.TITLE_PLAYER_ACCOUNT });
            // The row is ended before any reply arrives. A failed removal brings it back through
            // OnRemoveApplicationError.
            End();
        }

        protected override void OnBegin()
        {
            base.OnBegin();
            transform.localScale = Vector3.one;

            if (Properties.IsApplication)
            {
                RemoveImage.SetActive(true);
                OpenImage.SetActive(false);
                MainButton.interactable = false;
                Name.text = Properties.GroupID.Id;
                // Callbacks are registered per group id, so OnEnd must remove the same id and
                // handler before the pooled row is reused.
                AppSystems.Instance.WebSystem.OnGetGroupName.Add(Properties.GroupID.Id, OnGetGroupName);
                AppSystems.Instance.WebSystem.GetGroupName(Properties.GroupID.Id);
            }
            else
            {
                RemoveImage.SetActive(false);
                OpenImage.SetActive(true);
                MainButton.interactable = true;
                var baseName = Properties.GroupData.GroupName;
                // Drops the last six characters and trims whitespace, so a 20-character stored
                // name shows at most its first 14 characters. A name shorter than six characters
                // would make Substring throw.
                var name = baseName.Substring(0, baseName.Length - 6).Trim();
                Name.text = name;
            }
        }

        protected override void OnEnd()
        {
            base.OnEnd();

            if (Properties.IsApplication)
            {
                AppSystems.Instance.WebSystem.OnGetGroupName.Remove(Properties.GroupID.Id, OnGetGroupName);
            }
        }

        private void OnRemoveApplicationError(PlayFabErrorCode code)
        {
            AppSystems.Instance.WebSystem.OnRemoveApplicationError -= OnRemoveApplicationError;
            // The list's OnEnable requests groups again and, in student mode, outgoing
            // applications. Their success events run Refresh, which redraws the ended row.
            Properties.Reference.OnEnable();
        }

        private void OnGetGroupName(string groupName)
        {
            Name.text = groupName.Substring(0, groupName.Length - 6).Trim();
        }
    }
}
