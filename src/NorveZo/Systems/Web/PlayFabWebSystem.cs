/*
 * Wraps the PlayFab client, groups and data APIs behind events for account handling and for teams
 * that each share one saved module-data string. Login fills the user, profile and entity, then
 * starts a membership listing. That listing fills Groups and GroupNames and, by default, fetches
 * each group's saved module data into both Groups (as GroupData) and GroupModifications. Callers
 * edit GroupModifications through SetGroupModification and push the changed entries with
 * UpdateModuleModifications. Requests return at once; their callbacks update the cached
 * collections and usually then raise the matching event. Most methods do nothing unless the client
 * is logged in.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.GroupsModels;
using System;
using System.Collections.Generic;
using UnityEngine;
using static PlayFab.GroupsModels.ListGroupMembersResponse;
using PlayFab.DataModels;
using System.Threading.Tasks;
using static PlayFab.GroupsModels.ListGroupApplicationsResponse;
using PlayFab.Events;
using System.Threading;
using Utils;
using Sirenix.Utilities;
using EntityKey = PlayFab.GroupsModels.EntityKey;

namespace NorveZo.Systems.Web
{
    /// <summary>
    /// The public dictionaries and lists are created lazily by the first method or callback that
    /// writes them, so any of them can still be null before login or before the first fetch of its
    /// kind.
    /// </summary>
    public class PlayFabWebSystem : IWebSystem, IAppSystem
    {
        /// <summary>
        /// Module data for a group with no saved object or a blank one: a JSON object holding two
        /// empty arrays.
        /// </summary>
        public const string DEFAULT_MODULE_DATA = "{\"m\":[],\"p\":[]}";
        /// <summary>
        /// Sent as the title id with the password reset, registration and login requests.
        /// </summary>
        public const string TITLE_ID = "YOUR_TITLE_ID";
        /// <summary>
        /// Name of the group entity object that holds the module data; GetModuleModifications looks
        /// it up among the returned objects.
        /// </summary>
        public const string MODULE_DATA_KEY = "PD";

        /// <summary>
        /// Credentials for LoginTest, which passes them unchanged to LoginUser.
        /// </summary>
        public string TestLogin;
        public string TestPass;

        //Set-up
        PlayFabEvents _playFabEvents;
        string _groupID;
        bool gettingGroups;
        bool gettingGroupMembers;

        /// <summary>
        /// Cache of fetched player profiles keyed by PlayFab id, filled by GetMemberName so that a
        /// repeat lookup raises OnGetMemberName without a request.
        /// </summary>
        Dictionary<string, PlayerProfileModel> UserIDName = new Dictionary<string, PlayerProfileModel>();

        public EventSet<string, PlayerProfileModel> OnGetMemberName { get; private set; } = new EventSet<string, PlayerProfileModel>();
        public EventSet<string, string> OnGetGroupName { get; private set; } = new EventSet<string, string>();

        /// <summary>
        /// Reads the PlayFab client's own session state rather than any field of this class.
        /// </summary>
        public bool IsLoggedIn => PlayFabClientAPI.IsClientLoggedIn();
        public UserAccountInfo User { get; private set; }
        public PlayerProfileModel UserProfile { get; private set; }
        /// <summary>
        /// Entity key of the logged-in title player; LeaveGroup takes its id to remove the user
        /// from a group.
        /// </summary>
        public EntityKeyWrapper UserEntity { get; private set; }
        /// <summary>
        /// Groups the user belongs to, keyed by group entity. GroupDataSet is a struct, so every
        /// edit reads a copy, changes it and writes it back under the same key.
        /// </summary>
        public Dictionary<EntityKeyWrapper, GroupDataSet> Groups { get; private set; }
        /// <summary>
        /// Maps a full group name, including its four-digit suffix, to its key; GetGroupName scans
        /// it to resolve ids, and creates, renames and deletes keep it in step.
        /// </summary>
        public Dictionary<string, EntityKeyWrapper> GroupNames { get; private set; }
        /// <summary>
        /// Local, possibly edited module data per group; UpdateModuleModifications uploads an entry
        /// only when it differs from the GroupData last fetched for that group.
        /// </summary>
        public Dictionary<EntityKeyWrapper, string> GroupModifications { get; private set; }
        /// <summary>
        /// Applications the user has sent; GetOutgoingApplications replaces the whole list and
        /// ApplyToJoinGroup appends to it.
        /// </summary>
        public List<GroupApplication> OutgoingApplications { get; private set; }
        /// <summary>
        /// Applications received per group, filled by GetIncomingApplications or
        /// GetGroupMembersChained and trimmed when an application is accepted or removed.
        /// </summary>
        public Dictionary<EntityKeyWrapper, List<GroupApplication>> IncomingApplications { get; private set; }

        public event Action OnResetPasswordSuccess;
        public event Action<string> OnLoginSuccess;
        public event Action OnUserRename;
        public event Action OnGetGroups;
        public event Action OnGetModuleModifications;
        public event Action<EntityKeyWrapper> OnCreateGroup;
        public event Action OnDeleteGroup;
        public event Action<string, string> OnRenameGroup;
        public event Action<EntityKeyWrapper> OnGetMembers;
        public event Action OnGetOutgoingApplicationsSuccess;
        public event Action OnApplyJoinSuccess;
        public event Action OnAcceptJoinSuccess;
        public event Action OnRemoveApplicationSuccess;
        public event Action OnRemoveMemberSuccess;
        public event Action<PlayFabErrorCode> OnResetPasswordError;
        public event Action<PlayFabErrorCode> OnCreateGroupError;
        public event Action<PlayFabErrorCode> OnLoginError;
        public event Action<PlayFabErrorCode> OnApplyJoinError;
        public event Action<PlayFabErrorCode> OnAcceptJoinError;
        public event Action<PlayFabErrorCode> OnRemoveApplicationError;
        public event Action<PlayFabErrorCode> OnRemoveMemberError;

        public void LoginTest()
        {
            LoginUser(TestLogin, TestPass);
        }

        public void Initialize()
        {
            _playFabEvents = PlayFabEvents.Init();
            // Both event sets are replaced with new instances, so handlers added to them before
            // Initialize are dropped; subscribe afterwards.
            OnGetMemberName = new EventSet<string, PlayerProfileModel>();
            OnGetGroupName = new EventSet<string, string>();
        }
        /// <summary>
        /// Only records the edit locally; nothing reaches the server until
        /// UpdateModuleModifications. A group without an entry, for example one whose module data
        /// has not been fetched yet, is ignored without notice.
        /// </summary>
        public void SetGroupModification(EntityKeyWrapper group, string data)
        {
            if (!IsLoggedIn)
                return;

            if (!GroupModifications.ContainsKey(@group))
                return;

            GroupModifications[@group] = data;
        }
        /// <summary>
        /// Allowed only while logged out; the outcome arrives through OnResetPasswordSuccess or
        /// through OnResetPasswordError with the PlayFab error code.
        /// </summary>
        public void ResetPassword(string email)
        {
            if (IsLoggedIn)
                return;

            Debug.Log("Resetting password: " + email);
            PlayFabClientAPI.SendAccountRecoveryEmail(new SendAccountRecoveryEmailRequest()
            {
                Email = email,
                TitleId = TITLE_ID,
            },
            (result) =>
            {
                Debug.Log("Password reset: " + email);
                OnResetPasswordSuccess?.Invoke();
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
                OnResetPasswordError?.Invoke(error.Error);
            });
        }
        /// <summary>
        /// Registers and then fetches the account info. Either outcome of that second request ends
        /// in OnLoginSuccess, so a registration counts as a login even when the account info cannot
        /// be read.
        /// </summary>
        public void RegisterUser(string email, string displayName, string password)
        {
            if (IsLoggedIn)
                return;

            // A short password returns without any request or event; for example "abc12", with
            // five characters, is refused.
            if (password.Length < 6)
                return;

            Debug.Log("Registering user: " + email);
            PlayFabClientAPI.RegisterPlayFabUser(new RegisterPlayFabUserRequest()
            {
                TitleId = TITLE_ID,
                Email = email,
                DisplayName = displayName,
                Password = password,
                RequireBothUsernameAndEmail = false,
            },
            //Login
            (result) =>
            {
                Debug.Log("User registered: " + email);
                // The entity key is taken from the registration result, before the account info
                // request runs.
                UserEntity = result.EntityToken.Entity;

                //Get user info
                PlayFabClientAPI.GetPlayerCombinedInfo(new GetPlayerCombinedInfoRequest() 
                {
                    InfoRequestParameters = new GetPlayerCombinedInfoRequestParams()
                    {
                        GetUserAccountInfo = true,
                        GetPlayerProfile = true,
                    }
                },
                (infoResult) =>
                {
                    // Only the account info comes from the result; the profile is built from the
                    // email and display name passed in.
                    User = infoResult.InfoResultPayload.AccountInfo;
                    UserProfile = new PlayerProfileModel()
                    {
                        ContactEmailAddresses = new List<ContactEmailInfoModel>()
                        {
                            new ContactEmailInfoModel()
                            {
                                EmailAddress = email
                            }
                        },
                        DisplayName = displayName
                    };
                    OnLoginSuccess?.Invoke(email);
                },
                (error) =>
                {
                    Debug.LogError(error.ErrorMessage);
                    // When the info request fails, an empty account record is used with the same
                    // locally built profile, so User is not null when OnLoginSuccess fires.
                    User = new UserAccountInfo();
                    UserProfile = new PlayerProfileModel()
                    {
                        ContactEmailAddresses = new List<ContactEmailInfoModel>()
                        {
                            new ContactEmailInfoModel()
                            {
                                EmailAddress = email
                            }
                        },
                        DisplayName = displayName,
                    };
                    OnLoginSuccess?.Invoke(email);
                });
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
                // Registration failures go to OnLoginError, the same event as failed logins.
                OnLoginError?.Invoke(error.Error);
            });
        }
        /// <summary>
        /// The login request asks for account info and the profile in the same call, so no
        /// follow-up request is needed to fill User and UserProfile.
        /// </summary>
        public void LoginUser(string email, string password)
        {
            if (IsLoggedIn)
                return;

            Debug.Log("Logging-in user: " + email);
            PlayFabClientAPI.LoginWithEmailAddress(new LoginWithEmailAddressRequest()
            {
                TitleId = TITLE_ID,
                InfoRequestParameters = new GetPlayerCombinedInfoRequestParams()
                {
                    GetUserAccountInfo = true,
                    GetPlayerProfile = true,
                },
                Email = email,
                Password = password,
            },
            (result) =>
            {
                Debug.Log("User logged-in: " + email);
                User = result.InfoResultPayload.AccountInfo;
                UserProfile = result.InfoResultPayload.PlayerProfile;
                // The contact list is replaced by one entry with the email just used, so
                // UserProfile carries the login email whatever the returned profile listed.
                UserProfile.ContactEmailAddresses = new List<ContactEmailInfoModel>()
                {
                    new ContactEmailInfoModel()
                    {
                        EmailAddress = email
                    }
                };
                UserEntity = result.EntityToken.Entity;
                // GetGroups only starts the membership request, so OnLoginSuccess fires before
                // Groups is filled; listeners that need groups should wait for OnGetGroups.
                GetGroups();
                OnLoginSuccess?.Invoke(email);
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
                OnLoginError?.Invoke(error.Error);
            });
        }
        /// <summary>
        /// On success only the cached profile's display name changes; failures are logged and raise
        /// no event.
        /// </summary>
        public void RenameUser(string newName)
        {
            if (!IsLoggedIn)
                return;

            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest()
            {
                DisplayName = newName
            },
            (result) =>
            {
                UserProfile.DisplayName = newName;
                Debug.Log("User Renamed");
                OnUserRename?.Invoke();
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
            });
        }
        /// <summary>
        /// The group is created under the given name plus a random four-digit suffix, so the same
        /// chosen name can be used by many groups.
        /// </summary>
        public void CreateGroup(string name)
        {
            if (!IsLoggedIn)
                return;

            // Each Random.Range(0, 10) yields a digit from 0 to 9, because the integer upper bound
            // is exclusive. "Alpha" therefore becomes a name such as "Alpha (0427)", with one of
            // 10,000 possible suffixes.
            var groupName = name + " (" + $"{UnityEngine.Random.Range(0, 10)}{UnityEngine.Random.Range(0, 10)}{UnityEngine.Random.Range(0, 10)}{UnityEngine.Random.Range(0, 10)}" + ")";

            Debug.Log("Creating group: " + groupName);
            PlayFabGroupsAPI.CreateGroup(new CreateGroupRequest()
            {
                GroupName = groupName,
            },
            (response) =>
            {
                Debug.Log("Created group: " + response.GroupName + "\n ID:" + response.Group.Id);
                // The creator is recorded as admin, and both the saved and the local module data
                // start from the default. This way the new team has no pending changes until it is
                // edited. A registration counts as a login but loads no teams, so the
                // dictionaries may not exist yet.
                if (Groups == null)
                    Groups = new Dictionary<EntityKeyWrapper, GroupDataSet>();
                if (GroupNames == null)
                    GroupNames = new Dictionary<string, EntityKeyWrapper>();
                if (GroupModifications == null)
                    GroupModifications = new Dictionary<EntityKeyWrapper, string>();
                Groups[response.Group] = new GroupDataSet()
                {
                    GroupID = response.Group,
                    GroupName = groupName,
                    IsLocalAdmin = true,
                    GroupData = DEFAULT_MODULE_DATA,
                };
                GroupNames[groupName] = response.Group;
                GroupModifications[response.Group] = DEFAULT_MODULE_DATA;
                // OnCreateGroup receives the key PlayFab assigned, which is also the new key in
                // all three dictionaries.
                OnCreateGroup?.Invoke(response.Group);
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
                OnCreateGroupError?.Invoke(error.Error);
            });
        }
        /// <summary>
        /// Local entries are dropped only after the server confirms the deletion; failures are only
        /// logged and raise no event.
        /// </summary>
        public void DeleteGroup(EntityKeyWrapper group)
        {
            if (!IsLoggedIn)
                return;

            Debug.Log("Deleting group: " + group.ID);
            PlayFabGroupsAPI.DeleteGroup(new DeleteGroupRequest()
            {
                Group = group,
            },
            (response) =>
            {
                Debug.Log("Deleted group: " + group.ID);
                // The struct is read before removal because its GroupName identifies the entry to
                // drop from GroupNames; the group must therefore be in Groups when this callback
                // runs.
                var groupStruct = Groups[group];
                Groups.Remove(group);
                GroupNames.Remove(groupStruct.GroupName);
                GroupModifications.Remove(group);
                OnDeleteGroup?.Invoke();
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
            });
        }
        /// <summary>
        /// A cached profile is raised at once and synchronously, before any request; otherwise the
        /// profile is fetched, cached and then raised. Errors are only logged, so a failed lookup
        /// raises no event. No login check is made.
        /// </summary>
        public void GetMemberName(string id)
        {
            Debug.Log("Getting member name " + id);
            if (UserIDName == null)
                UserIDName = new Dictionary<string, PlayerProfileModel>();

            if (UserIDName.TryGetValue(id, out PlayerProfileModel model))
            {
                OnGetMemberName?.Raise(id, model);
                return;
            }

            PlayFabClientAPI.GetPlayerProfile(new GetPlayerProfileRequest() 
            { 
                PlayFabId = id
            },
            (result) => 
            {
                UserIDName[id] = result.PlayerProfile;

                Debug.Log("Completed getting member name " + id);
                OnGetMemberName?.Raise(id, result.PlayerProfile);
            },
            (error) => 
            {
                Debug.LogError(error.ErrorMessage);
            });
        }
        /// <summary>
        /// GroupNames is keyed by name, so a group's id is found by scanning its values for a
        /// matching ID.
        /// </summary>
        public void GetGroupName(string id)
        {
            Debug.Log("Getting group name " + id);
            if (GroupNames == null)
                GroupNames = new Dictionary<string, EntityKeyWrapper>();

            string existing = null;

            foreach (var item in GroupNames)
            {
                if (item.Value.ID == id)
                {
                    existing = item.Key;
                    OnGetGroupName.Raise(id, existing);
                    break;
                }
            }

            // The id is wrapped as a group entity key for the request; the fetched name is then
            // mapped to that key in GroupNames and raised together with the id.
            var groupKey = new EntityKey()
            {
                Id = id,
                Type = EntityKeyType.GROUP,
            };
            PlayFabGroupsAPI.GetGroup(new GetGroupRequest() 
            { 
                Group = groupKey
            },
            (result) =>
            {                
                GroupNames[result.GroupName] = groupKey;                

                Debug.Log("Completed getting group name " + id);
                OnGetGroupName?.Raise(id, result.GroupName);
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
            });
        }
        public void RenameGroup(EntityKeyWrapper group, string newName)
        {
            if (!IsLoggedIn)
                return;

            // A fresh four-digit suffix is appended as well, so "Beta" becomes a name such as
            // "Beta (1934)".
            newName = newName + " (" + $"{UnityEngine.Random.Range(0, 10)}{UnityEngine.Random.Range(0, 10)}{UnityEngine.Random.Range(0, 10)}{UnityEngine.Random.Range(0, 10)}" + ")";

            Debug.Log("Renaming Group to: " + group.ID);
            PlayFabGroupsAPI.UpdateGroup(new UpdateGroupRequest()
            {
                Group = group,
                GroupName = newName,
            },
            (response) =>
            {
                // The old name is read from the cached struct before it is overwritten, so it can
                // be dropped from GroupNames and passed to OnRenameGroup along with the new name.
                var data = Groups[group];

                var lastName = data.GroupName;

                GroupNames.Remove(lastName);
                GroupNames.Add(newName, group);

                data.GroupName = newName;
                Groups[group] = data;
                Debug.Log("Competed renaming group to: " + group.ID);
                OnRenameGroup?.Invoke(lastName, newName);
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
            });
        }
        /// <summary>
        /// Lists the user's memberships and rebuilds Groups from them; with chain left true it then
        /// requests module data for every listed group.
        /// </summary>
        public void GetGroups(bool chain = true)
        {
            if (!IsLoggedIn)
                return;

            gettingGroups = true;
            Debug.Log("Getting groups");
            if (Groups == null)
                Groups = new Dictionary<EntityKeyWrapper, GroupDataSet>();

            PlayFabGroupsAPI.ListMembership(new ListMembershipRequest()
            {

            },
            (response) =>
            {
                if (GroupNames == null)
                    GroupNames = new Dictionary<string, EntityKeyWrapper>();
                if (GroupModifications == null)
                    GroupModifications = new Dictionary<EntityKeyWrapper, string>();

                // The previous entries are copied before clearing, so a group still listed keeps
                // its fetched GroupData and Members. Groups that are no longer listed drop out of
                // Groups.
                var lastGroups = new Dictionary<EntityKeyWrapper, GroupDataSet>(Groups);
                Groups.Clear();

                foreach (var group in response.Groups)
                {
                    GroupDataSet data;
                    if (lastGroups.TryGetValue(group.Group, out data))
                    {
                        data.GroupID = group.Group;
                        // The user counts as admin when any role listed for that group has the id
                        // "admins".
                        data.IsLocalAdmin = group.Roles.Exists((role) => { return role.RoleId == EntityKeyType.ADMIN_ROLE; });
                    }
                    else
                    {
                        data = new GroupDataSet()
                        {
                            GroupID = group.Group,
                            IsLocalAdmin = group.Roles.Exists((role) => { return role.RoleId == EntityKeyType.ADMIN_ROLE; }) ,
                        };
                    }
                    // The name always comes from the response, so a rename made elsewhere shows up
                    // here.
                    data.GroupName = group.GroupName;

                    GroupNames[group.GroupName] = group.Group;
                    Groups[group.Group] = data;
                }

                // Module data requests start only after the whole listing is in Groups, because
                // GetModuleModifications reads and writes Groups by key. They finish later, so
                // OnGetGroups fires before that data arrives.
                if (chain)
                {
                    foreach (var item in Groups)
                    {
                        GetModuleModifications(item.Key);
                    }
                }

                gettingGroups = false;
                OnGetGroups?.Invoke();

                Debug.Log("Completed getting groups");
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
                // A failed listing leaves Groups as it was and raises no event.
                gettingGroups = false;
            });
        }
        /// <summary>
        /// The whole list is replaced by the response before OnGetOutgoingApplicationsSuccess is
        /// raised; failures are only logged.
        /// </summary>
        public void GetOutgoingApplications()
        {
            if (!IsLoggedIn)
                return;

            Debug.Log("Getting group opportunities");
            PlayFabGroupsAPI.ListMembershipOpportunities(new ListMembershipOpportunitiesRequest()
            {

            },
            (response) =>
            {
                OutgoingApplications = response.Applications;
                Debug.Log("Completed getting group opportunities");
                OnGetOutgoingApplicationsSuccess?.Invoke();
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
            });
        }
        /// <summary>
        /// Stores the list under the group, replacing any earlier one. No event is raised, so
        /// callers who need a notice can use GetGroupMembersChained.
        /// </summary>
        public void GetIncomingApplications(EntityKeyWrapper group)
        {
            if (!IsLoggedIn)
                return;

            Debug.Log($"Getting group {group.ID} applications");
            PlayFabGroupsAPI.ListGroupApplications(new ListGroupApplicationsRequest()
            {
                Group = group
            },
            (response) =>
            {
                if (IncomingApplications == null)
                    IncomingApplications = new Dictionary<EntityKeyWrapper, List<GroupApplication>>();

                IncomingApplications[group] = response.Applications;
                Debug.Log($"Completed getting group {group.ID} applications");
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
            });
        }

        /// <summary>
        /// Fetches one group's members and applications together and raises OnGetMembers once both
        /// requests have answered.
        /// </summary>
        public void GetGroupMembersChained(EntityKeyWrapper group)
        {
            if (!IsLoggedIn)
                return;

            gettingGroupMembers = true;
            Debug.Log($"Getting group {group.ID} members chained");

            Task.Run(() =>
            {
                try
                {
                    // Counts the two outstanding requests. Each success or error callback
                    // subtracts one, so a failed request still lets the wait end: one success and
                    // one failure take it from 2 to 1 to 0.
                    int pendingCount = 2;

                    // Both requests are started through ThreadSync.SyncMethod rather than directly
                    // from the task.
                    ThreadSync.SyncMethod(() =>
                    {
                        //get members
                        PlayFabGroupsAPI.ListGroupMembers(new ListGroupMembersRequest()
                        {
                            Group = group
                        },
                        (response) =>
                        {
                            --pendingCount;
                            if (Groups.TryGetValue(group, out GroupDataSet data))
                            {
                                // Only the block with role id "members" is stored; the admins
                                // block of the response is not kept in Members.
                                data.Members = response.Members.Find((item) => item.RoleId == EntityKeyType.MEMBER_ROLE).Members;
                            }
                            else
                            {
                                // A group not yet in Groups gets a new entry that holds only its
                                // members.
                                data = new GroupDataSet()
                                {
                                    Members = response.Members.Find((item) => item.RoleId == EntityKeyType.MEMBER_ROLE).Members,
                                };
                            }
                            Groups[group] = data;
                        },
                        (error) =>
                        {
                            --pendingCount;
                        });

                        //get applications
                        PlayFabGroupsAPI.ListGroupApplications(new ListGroupApplicationsRequest()
                        {
                            Group = group
                        },
                        (response) =>
                        {
                            --pendingCount;
                            if (IncomingApplications == null)
                                IncomingApplications = new Dictionary<EntityKeyWrapper, List<GroupApplication>>();

                            IncomingApplications[group] = response.Applications;
                        },
                        (error) =>
                        {
                            --pendingCount;
                        });
                    });

                    // The task polls every 10 ms until the counter reaches zero; the wait has no
                    // timeout.
                    while (pendingCount > 0)
                    {
                        Thread.Sleep(10);
                    }

                    gettingGroupMembers = false;
                    // OnGetMembers is also raised through ThreadSync.SyncMethod, after both caches
                    // have been updated.
                    ThreadSync.SyncMethod(() =>
                    {
                        OnGetMembers?.Invoke(group);
                    });

                    Debug.Log($"Completed group {group.ID} members chain listing");
                }
                catch (Exception e)
                {
                    // Exceptions inside the task are logged here because nothing awaits the Task.
                    Debug.LogException(e);
                }

            });
        }
        /// <summary>
        /// Get group members; does not chain getting applications 
        /// </summary>
        /// <param name="group"></param>
        public void GetGroupMembers(EntityKeyWrapper group)
        {
            if (!IsLoggedIn)
                return;

            Debug.Log($"Getting group {group.ID} members");
            PlayFabGroupsAPI.ListGroupMembers(new ListGroupMembersRequest() 
            { 
                Group = group 
            },
            (response) => 
            {
                // The cached struct is copied, its Members set from the "members" role block and
                // written back, the same update the chained fetch makes.
                if (Groups.TryGetValue(group, out GroupDataSet data))
                {
                    data.Members = response.Members.Find((item) => item.RoleId == EntityKeyType.MEMBER_ROLE).Members;
                }
                else
                {
                    data = new GroupDataSet()
                    {
                        Members = response.Members.Find((item) => item.RoleId == EntityKeyType.MEMBER_ROLE).Members,
                    };
                }
                Groups[group] = data;

                gettingGroupMembers = false;
                OnGetMembers?.Invoke(group);

                Debug.Log($"Completed group {group.ID} members listing");
            },
            (error) => 
            {
                // Errors clear the flag but are neither logged nor raised as an event.
                gettingGroupMembers = false;
            });
        }
        /// <summary>
        /// Applies by group id alone, with AutoAcceptOutstandingInvite set so that an invitation
        /// already pending for the user is accepted by the same call.
        /// </summary>
        public void ApplyToJoinGroup(string id)
        {
            if (!IsLoggedIn)
                return;

            Debug.Log("Applying to join group " + id);
            PlayFabGroupsAPI.ApplyToGroup(new ApplyToGroupRequest()
            {
                AutoAcceptOutstandingInvite = true,
                Group = new EntityKey()
                {
                    Id = id,
                    Type = EntityKeyType.GROUP,
                }
            },
            (response) =>
            {
                if (OutgoingApplications == null)
                    OutgoingApplications = new List<GroupApplication>();

                // The local record is built from the response's entity, group and expiry, so the
                // list shows the new application without being fetched again.
                OutgoingApplications.Add(new GroupApplication()
                {
                    Entity = response.Entity, 
                    Group = response.Group,
                    Expires = response.Expires,
                });
                Debug.Log("Completed applying to join group " + id);
                OnApplyJoinSuccess?.Invoke();
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
                OnApplyJoinError?.Invoke(error.Error);
            });
        }
        /// <summary>
        /// Expects IncomingApplications to hold a list for the group, as filled by
        /// GetIncomingApplications or GetGroupMembersChained, and expects the group to be in
        /// Groups. The accepted application is matched by user id and removed from that list.
        /// </summary>
        public void AcceptGroupApplication(EntityKeyWrapper group, EntityKeyWrapper user)
        {
            if (!IsLoggedIn)
                return;

            Debug.Log("Accepting group application " + group.ID + " : " + user.ID);
            PlayFabGroupsAPI.AcceptGroupApplication(new AcceptGroupApplicationRequest()
            {
                Entity = user,
                Group = group,
            },
            (response) =>
            {
                var application = IncomingApplications[group].Find((item) => { return item.Entity.Key.Id == user.ID; });
                if (application != null)
                {
                    IncomingApplications[group].Remove(application);
                }

                // Members is a list held by reference, so adding to it updates the struct stored
                // in Groups without a write-back; a member list not fetched yet is left for that
                // fetch. The lineage entry reuses the title player id as the master account id.
                Groups[group].Members?.Add(
                    new EntityWithLineage()
                    {
                        Key = new EntityKey()
                        {
                            Id = user.ID,
                            Type = EntityKeyType.TITLE_PLAYER_ACCOUNT
                        },
                        Lineage = new Dictionary<string, EntityKey>()
                        {
                            {
                                EntityKeyType.MASTER_PLAYER_ACCOUNT,
                                new EntityKey()
                                {
                                    Id = user.ID,
                                }
                            },
                        }
                    }
                );
                Debug.Log("Completed accepting group application " + group.ID + " : " + user.ID);
                OnAcceptJoinSuccess?.Invoke();
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
                OnAcceptJoinError?.Invoke(error.Error);
            });
        }
        /// <summary>
        /// Clears the application from both caches wherever it appears. OutgoingApplications needs
        /// both the user id and the group id to match, while the incoming list is already keyed by
        /// group and is matched by user id alone.
        /// </summary>
        public void RemoveGroupApplication(EntityKeyWrapper group, EntityKeyWrapper user)
        {
            if (!IsLoggedIn)
                return;

            Debug.Log("Removing group application " + group.ID + " : " + user.ID);
            PlayFabGroupsAPI.RemoveGroupApplication(new RemoveGroupApplicationRequest()
            {
                Entity = user,
                Group = group,
            },
            (response) =>
            {
                var listApplication = OutgoingApplications?.Find((item) => { return item.Entity.Key.Id == user.ID && item.Group.Id == group.ID; });
                if (listApplication != null)
                {
                    OutgoingApplications.Remove(listApplication);
                }
                if (IncomingApplications != null && IncomingApplications.ContainsKey(group))
                {
                    var groupApplication = IncomingApplications?[group].Find((item) => { return item.Entity.Key.Id == user.ID; });
                    if (groupApplication != null)
                    {
                        IncomingApplications[group].Remove(groupApplication);
                    }
                }
                Debug.Log("Completed removing group application " + group.ID + " : " + user.ID);
                OnRemoveApplicationSuccess?.Invoke();
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
                OnRemoveApplicationError?.Invoke(error.Error);
            });
        }
        /// <summary>
        /// onSuccess runs before OnRemoveMemberSuccess, so LeaveGroup can drop the group from the
        /// caches before listeners hear of it. The group must be in Groups when the callback runs.
        /// </summary>
        public void RemoveGroupMember(EntityKeyWrapper group, EntityKeyWrapper user, Action onSuccess = null)
        {
            if (!IsLoggedIn)
                return;

            Debug.Log("Removing group member " + group.ID + " : " + user.ID);
            PlayFabGroupsAPI.RemoveMembers(new RemoveMembersRequest()
            {
                Group = group,
                Members = new List<EntityKey>()
                {
                    user,
                }
            },
            (response) =>
            {
                // Members are matched by id, when the list was fetched. The struct is written back
                // after the list is edited.
                var data = Groups[group];
                var member = data.Members?.Find((item) => { return item.Key.Id == user.ID; });
                if (member != null)
                {
                    data.Members.Remove(member);
                }
                Groups[group] = data;
                Debug.Log("Completed removing group member " + group.ID + " : " + user.ID);
                onSuccess?.Invoke();
                OnRemoveMemberSuccess?.Invoke();
            },
            (error) =>
            {
                Debug.LogError(error.ErrorMessage);
                OnRemoveMemberError?.Invoke(error.Error);
            });
        }
        /// <summary>
        /// Removes the logged-in user from the group using its title player id; after success the
        /// group is removed from Groups and GroupModifications.
        /// </summary>
        public void LeaveGroup(EntityKeyWrapper group)
        {
            RemoveGroupMember(group, 
                new EntityKey()
                {
                    Id = UserEntity.ID,
                    Type = EntityKeyType.TITLE_PLAYER_ACCOUNT,
                },
                () =>
                {
                    Groups?.Remove(group);
                    GroupModifications?.Remove(group);
                });
        }
        /// <summary>
        /// Reads the group's objects with EscapeObject set, so the module data arrives as the
        /// escaped string in EscapedDataObject, and that string is what gets stored and compared.
        /// </summary>
        public void GetModuleModifications(EntityKeyWrapper group, Action<GetObjectsResponse> resultCallback = null, Action<PlayFabError> errorCallback = null)
        {
            if (!IsLoggedIn)
                return;

            Debug.Log($"Getting group {group.ID} modifications");
            PlayFabDataAPI.GetObjects(new GetObjectsRequest()
            {
                Entity = new PlayFab.DataModels.EntityKey()
                {
                    Id = group.ID,
                    Type = EntityKeyType.GROUP
                },
                EscapeObject = true,
            }, 
            (result) => 
            {
                // A missing "PD" object and a blank string both yield the default data. GroupData
                // and GroupModifications get the same string, so a freshly fetched group has no
                // pending change.
                if (result.Objects.TryGetValue(MODULE_DATA_KEY, out ObjectResult pageData))
                {
                    var data = Groups[group];
                    data.GroupData = pageData.EscapedDataObject.IsNullOrWhitespace() ? DEFAULT_MODULE_DATA : pageData.EscapedDataObject;
                    Groups[group] = data;
                    GroupModifications[group] = data.GroupData;
                }
                else
                {
                    var data = Groups[group];
                    data.GroupData = DEFAULT_MODULE_DATA;
                    Groups[group] = data;
                    GroupModifications[group] = DEFAULT_MODULE_DATA;
                }
                Debug.Log($"Completed getting group {group.ID} modifications");
                // The caller's callback runs before the shared event; the error callback receives
                // the full PlayFabError.
                resultCallback?.Invoke(result);
                OnGetModuleModifications?.Invoke();
            }, 
            (error) => 
            {
                Debug.LogError(error.Error);
                errorCallback?.Invoke(error);
            });
        }
        /// <summary>
        /// Collects the groups whose local data differs from the fetched GroupData and hands them
        /// to a GroupObjectUpdater run on a new thread. When logged out or when nothing has
        /// changed, resultCallback runs at once, just as on success.
        /// </summary>
        public void UpdateModuleModifications(Action resultCallback = null, Action<List<PlayFabErrorCode>> errorCallback = null)
        {
            if (!IsLoggedIn)
            {
                resultCallback?.Invoke();
                return;
            }

            var modifications = new List<KeyValuePair<EntityKeyWrapper, string>>();

            // Every key in Groups is looked up in GroupModifications, so each listed group needs
            // an entry there, as GetModuleModifications or CreateGroup provides. Comparison is
            // exact string equality: with two groups of which only one was edited, one pair is
            // collected.
            foreach (var group in Groups)
            {
                var localData = GroupModifications[group.Key];

                if (localData == Groups[group.Key].GroupData)
                    continue;

                Debug.Log($"Updating data for {group.Key.ID}");
                modifications.Add(new KeyValuePair<EntityKeyWrapper, string>(group.Key, localData));
            }

            if (modifications.Count <= 0)
            {
                Debug.LogWarning("No modifications found");
                resultCallback?.Invoke();
                return;
            }

            // The updater receives the collected pairs and both callbacks; this method returns
            // without waiting for it.
            Thread thread = new Thread(new GroupObjectUpdater(modifications, resultCallback, errorCallback).Execute);
            thread.Start();
        }

        /// <summary>
        /// Treats two entity keys as equal when their Id strings match, ignoring Type, and hashes
        /// the Id alone to stay consistent with that. A reference check comes first, so the same
        /// instance or two nulls compare equal. EqualsUtil repeats the test as a static method that
        /// needs no instance.
        /// </summary>
        public class EntityKeyEqualityComparer : IEqualityComparer<EntityKey>
        {
            public static bool EqualsUtil(EntityKey x, EntityKey y)
            {
                if (x == y)
                    return true;
                if (x == null)
                    return false;
                if (y == null)
                    return false;

                return x.Id == y.Id;
            }
            public bool Equals(EntityKey x, EntityKey y)
            {
                if (x == y)
                    return true;
                if (x == null)
                    return false;
                if (y == null)
                    return false;

                return x.Id == y.Id;
            }

            public int GetHashCode(EntityKey obj)
            {
                return (obj.Id).GetHashCode();
            }
        }
        /// <summary>
        /// Entity type and role ids as PlayFab uses them.
        /// </summary>
        public struct EntityKeyType
        {
            public const string NAMESPACE = "namespace";
            public const string TITLE = "title";
            public const string MASTER_PLAYER_ACCOUNT = "master_player_account";
            public const string TITLE_PLAYER_ACCOUNT = "title_player_account";
            public const string CHARACTER = "character";
            public const string GROUP = "group";
            public const string SERVICE = "service";
            /// <summary>
            /// Role ids that GetGroups and the member fetches compare against RoleId.
            /// </summary>
            public const string ADMIN_ROLE = "admins";
            public const string MEMBER_ROLE = "members";
        }
        /// <summary>
        /// One cached group. As a struct it is copied on every read from Groups, so changes must be
        /// written back, while Members is a list reference shared by all copies. GroupData holds
        /// the module data last fetched or created, the baseline that GroupModifications is
        /// compared against.
        /// </summary>
        public struct GroupDataSet
        {
            public EntityKeyWrapper GroupID;
            public string GroupName;
            public string AdminID;
            public bool IsLocalAdmin;
            public bool IsPendingApply;
            public List<EntityWithLineage> Members;
            public string GroupData;
        }
        public struct GroupMemberData
        {
            public string ID;
            public bool IsPendingApply;
        }
    }
}
