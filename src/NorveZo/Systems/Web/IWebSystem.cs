/*
 * Declares the PlayFab-backed web layer for accounts and groups. It covers login, registration,
 * password reset and user rename; creating, deleting and renaming groups; join applications and
 * member removal; and per-group module modification data. Most operations return nothing and
 * report through a success event and a PlayFabErrorCode error event, while member and group name
 * lookups report through event sets. Group state is exposed as dictionaries keyed by
 * EntityKeyWrapper.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.DataModels;
using PlayFab.GroupsModels;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PlayFab.AuthenticationModels;

namespace NorveZo.Systems.Web
{
    public interface IWebSystem : IAppSystem
    {
        bool IsLoggedIn { get; }

        /// <summary>
        /// This map is keyed by a name string with entity keys as values, unlike the other group
        /// maps, which are keyed by EntityKeyWrapper.
        /// </summary>
        Dictionary<string, EntityKeyWrapper> GroupNames { get; } // group username
        Dictionary<EntityKeyWrapper, string> GroupModifications { get; }
        Dictionary<EntityKeyWrapper, PlayFabWebSystem.GroupDataSet> Groups { get; }
        Dictionary<EntityKeyWrapper, List<GroupApplication>> IncomingApplications { get; } // applications from other people

        EntityKeyWrapper UserEntity { get; }
        UserAccountInfo User { get; }
        PlayerProfileModel UserProfile { get; } // UserName
        List<GroupApplication> OutgoingApplications { get; } // applications to other people groups

        EventSet<string, PlayerProfileModel> OnGetMemberName { get; } // id / result name
        EventSet<string, string> OnGetGroupName { get; } // id / result username

        event Action OnResetPasswordSuccess;
        event Action OnGetOutgoingApplicationsSuccess;

        event Action<string> OnLoginSuccess;
        event Action OnUserRename;
        event Action OnGetGroups;
        event Action OnGetModuleModifications;

        event Action<EntityKeyWrapper> OnCreateGroup;
        event Action OnDeleteGroup;
        event Action<string, string> OnRenameGroup;

        event Action<EntityKeyWrapper> OnGetMembers;
        event Action OnApplyJoinSuccess;
        event Action OnAcceptJoinSuccess;
        event Action OnRemoveApplicationSuccess;
        event Action OnRemoveMemberSuccess;

        /// <summary>
        /// Each error event carries only a PlayFabErrorCode, not the full PlayFabError.
        /// </summary>
        event Action<PlayFabErrorCode> OnResetPasswordError;
        event Action<PlayFabErrorCode> OnLoginError;
        event Action<PlayFabErrorCode> OnCreateGroupError;
        event Action<PlayFabErrorCode> OnApplyJoinError;
        event Action<PlayFabErrorCode> OnAcceptJoinError;
        event Action<PlayFabErrorCode> OnRemoveApplicationError;
        event Action<PlayFabErrorCode> OnRemoveMemberError;

        void Initialize();
        void SetGroupModification(EntityKeyWrapper group, string data);

        void ResetPassword(string email);
        void RegisterUser(string email, string displayName, string password);
        void LoginUser(string email, string password);

        void RenameUser(string newName);

        void CreateGroup(string name);
        void DeleteGroup(EntityKeyWrapper group);
        void RenameGroup(EntityKeyWrapper group, string newName);

        void GetGroups(bool chain = true);

        void GetMemberName(string id);
        void GetGroupName(string id);

        void GetGroupMembersChained(EntityKeyWrapper group);
        void GetGroupMembers(EntityKeyWrapper group);

        void GetOutgoingApplications();
        void GetIncomingApplications(EntityKeyWrapper group);

        void ApplyToJoinGroup(string id);
        void AcceptGroupApplication(EntityKeyWrapper group, EntityKeyWrapper user);
        void RemoveGroupApplication(EntityKeyWrapper group, EntityKeyWrapper user);

        /// <summary>
        /// Among the membership calls, only this one also takes a per-call success callback, which
        /// defaults to null.
        /// </summary>
        void RemoveGroupMember(EntityKeyWrapper group, EntityKeyWrapper user, Action onSuccess = null);
        void LeaveGroup(EntityKeyWrapper group);

        /// <summary>
        /// Unlike most operations, this one also accepts optional per-call callbacks that receive
        /// the raw GetObjectsResponse or the PlayFabError.
        /// </summary>
        void GetModuleModifications(EntityKeyWrapper group, Action<GetObjectsResponse> resultCallback = null, 
                                                          Action<PlayFabError> errorCallback = null);

        /// <summary>
        /// Takes no group argument, and its error callback receives a list of error codes rather
        /// than a single one.
        /// </summary>
        void UpdateModuleModifications(Action resultCallback = null,
                                       Action<List<PlayFabErrorCode>> errorCallback = null);
    }
}
