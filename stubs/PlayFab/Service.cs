// Stand-in for the PlayFab SDK (PlayFab): a small in-memory title (accounts, groups, entity objects) behind the API classes. Not PlayFab; see README.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PlayFab.ClientModels;
using PlayFab.DataModels;
using PlayFab.GroupsModels;
using PlayFab.SharedModels;
using UnityEngine;
using GroupKey = PlayFab.GroupsModels.EntityKey;

namespace PlayFab
{
    /// <summary>The title's server side, in this process. Emptied when Player.Reset runs.</summary>
    internal static class LocalTitle
    {
        sealed class Account { public string PlayFabId, TitlePlayerId, Email, Password, DisplayName; }

        sealed class Group
        {
            public string Id, Name;
            /// <summary>Role id to title player ids; admins first, members always present.</summary>
            public readonly Dictionary<string, HashSet<string>> Roles = new() { ["admins"] = new(), ["members"] = new() };
            public readonly Dictionary<string, DateTime> Applications = new();
            public readonly Dictionary<string, string> Objects = new();
        }

        sealed class Failure : Exception
        {
            public readonly PlayFabErrorCode Code;
            public Failure(PlayFabErrorCode code, string message) : base(message) => Code = code;
        }

        const string TitlePlayer = "title_player_account", Master = "master_player_account";
        static readonly Regex emailPattern = new(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        static readonly List<Account> accounts = new();
        static readonly Dictionary<string, Group> groups = new();
        static readonly HashSet<string> ids = new();
        /// <summary>
        /// Seeded with 0 here and again on each reset, so NewId hands out the same ids in the same
        /// order on every run; the real service assigns its own ids.
        /// </summary>
        static System.Random random = new(0);
        static Account current;

        static LocalTitle() => Player.Resetting += () =>
        {
            accounts.Clear(); groups.Clear(); ids.Clear();
            random = new System.Random(0);
            current = null;
        };

        internal static bool LoggedIn => current != null;
        internal static void SignOut() => current = null;

        /// <summary>Answers now, delivers on a later frame; onDelivered runs just before the result callback.</summary>
        internal static void Run<TResult>(PlayFabRequestCommon request, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, bool needsLogin, Func<TResult> handler, Action<TResult> onDelivered = null)
            where TResult : PlayFabResultCommon
        {
            TResult result = null;
            PlayFabError error = null;
            // The handler runs during the call, so accounts, groups and objects have already
            // changed when the call returns, before any callback fires. With the real SDK the work
            // happens on the service and its outcome is known only when a callback arrives.
            try
            {
                if (needsLogin && current == null) throw new Failure(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                result = handler();
            }
            catch (Failure f)
            {
                error = new PlayFabError { Error = f.Code, ErrorMessage = f.Message };
            }
            Player.Later(() =>
            {
                if (error != null) { errorCallback?.Invoke(error); return; }
                result.Request = request;
                onDelivered?.Invoke(result);
                resultCallback?.Invoke(result);
            });
        }

        static string NewId()
        {
            var bytes = new byte[8];
            string id;
            do { random.NextBytes(bytes); id = Convert.ToHexString(bytes); } while (!ids.Add(id));
            return id;
        }

        static Failure Invalid(string what) => new(PlayFabErrorCode.InvalidParams, "Invalid input parameters: " + what);
        static Account ByEmail(string email) => accounts.Find(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
        static Account ByTitlePlayer(string id) => accounts.Find(a => a.TitlePlayerId == id);
        static PlayerProfileModel ProfileOf(Account a) => new() { DisplayName = a.DisplayName };
        static EntityTokenResponse TokenOf(Account a) => new() { Entity = new ClientModels.EntityKey { Id = a.TitlePlayerId, Type = TitlePlayer } };

        /// <summary>
        /// AccountInfo comes back as an empty UserAccountInfo. The real service fills it with the
        /// account's details, such as its PlayFab id.
        /// </summary>
        static GetPlayerCombinedInfoResultPayload InfoOf(Account a, GetPlayerCombinedInfoRequestParams p) => p == null ? null : new()
        {
            AccountInfo = p.GetUserAccountInfo ? new UserAccountInfo() : null,
            PlayerProfile = p.GetPlayerProfile ? ProfileOf(a) : null,
        };

        internal static void SignIn(string playFabId) => current = accounts.Find(a => a.PlayFabId == playFabId);

        internal static RegisterPlayFabUserResult Register(RegisterPlayFabUserRequest r)
        {
            if (r.Email == null || !emailPattern.IsMatch(r.Email)) throw Invalid("Email address is not valid");
            if (r.Password == null || r.Password.Length < 6 || r.Password.Length > 100) throw Invalid("Password must be between 6 and 100 characters");
            if (ByEmail(r.Email) != null) throw new Failure(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
            var a = new Account { PlayFabId = NewId(), TitlePlayerId = NewId(), Email = r.Email, Password = r.Password, DisplayName = r.DisplayName };
            accounts.Add(a);
            return new RegisterPlayFabUserResult { PlayFabId = a.PlayFabId, EntityToken = TokenOf(a) };
        }

        internal static LoginResult Login(LoginWithEmailAddressRequest r)
        {
            if (string.IsNullOrEmpty(r.Email) || string.IsNullOrEmpty(r.Password)) throw Invalid("Email and Password are required");
            var a = ByEmail(r.Email) ?? throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found");
            if (a.Password != r.Password) throw new Failure(PlayFabErrorCode.InvalidEmailOrPassword, "Invalid email address or password");
            return new LoginResult { PlayFabId = a.PlayFabId, EntityToken = TokenOf(a), InfoResultPayload = InfoOf(a, r.InfoRequestParameters) };
        }

        internal static SendAccountRecoveryEmailResult Recover(SendAccountRecoveryEmailRequest r)
        {
            if (r.Email == null || !emailPattern.IsMatch(r.Email)) throw Invalid("Email address is not valid");
            _ = ByEmail(r.Email) ?? throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found");
            // Nothing is sent; only the address check and the account lookup take place. The real
            // service emails a recovery link.
            return new SendAccountRecoveryEmailResult();
        }

        internal static GetPlayerCombinedInfoResult CombinedInfo(GetPlayerCombinedInfoRequest r)
            => new() { InfoResultPayload = InfoOf(current, r.InfoRequestParameters ?? throw Invalid("InfoRequestParameters is required")) };

        internal static GetPlayerProfileResult Profile(GetPlayerProfileRequest r)
            => new() { PlayerProfile = ProfileOf(accounts.Find(a => a.PlayFabId == r.PlayFabId) ?? throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found")) };

        internal static UpdateUserTitleDisplayNameResult Rename(UpdateUserTitleDisplayNameRequest r)
        {
            // Only a blank name is refused here; the real service also requires 3 to 25
            // characters.
            if (string.IsNullOrWhiteSpace(r.DisplayName)) throw Invalid("DisplayName is required");
            current.DisplayName = r.DisplayName;
            return new UpdateUserTitleDisplayNameResult();
        }

        // Groups

        static Group Find(string id) => id != null && groups.TryGetValue(id, out var g) ? g : throw new Failure(PlayFabErrorCode.GroupNotFound, "Group not found");
        static GroupKey KeyOf(Group g) => new() { Id = g.Id, Type = "group" };

        static EntityWithLineage LineageOf(Account a) => new()
        {
            Key = new GroupKey { Id = a.TitlePlayerId, Type = TitlePlayer },
            Lineage = new Dictionary<string, GroupKey> { [Master] = new GroupKey { Id = a.PlayFabId, Type = Master } },
        };

        static void CheckName(string name, Group self)
        {
            if (string.IsNullOrWhiteSpace(name)) throw Invalid("GroupName is required");
            if (groups.Values.Any(g => g != self && string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new Failure(PlayFabErrorCode.GroupNameNotAvailable, "Group name not available");
        }

        static List<GroupApplication> ApplicationsOf(Group g, Func<string, bool> which) => g.Applications.Where(p => which(p.Key))
            .Select(p => new GroupApplication { Entity = LineageOf(ByTitlePlayer(p.Key)), Group = KeyOf(g), Expires = p.Value }).ToList();

        internal static CreateGroupResponse CreateGroup(CreateGroupRequest r)
        {
            CheckName(r.GroupName, null);
            var g = new Group { Id = NewId(), Name = r.GroupName };
            g.Roles["admins"].Add(current.TitlePlayerId);
            groups[g.Id] = g;
            return new CreateGroupResponse { Group = KeyOf(g), GroupName = g.Name };
        }

        internal static EmptyResponse DeleteGroup(DeleteGroupRequest r)
        {
            // No role check is made here or in UpdateGroup, Accept, RemoveApplication or
            // RemoveMembers. The real Groups API requires the caller's role to hold the matching
            // permission.
            groups.Remove(Find(r.Group?.Id).Id);
            return new EmptyResponse();
        }

        internal static GetGroupResponse GetGroup(GetGroupRequest r)
        {
            var g = Find(r.Group?.Id);
            return new GetGroupResponse { Group = KeyOf(g), GroupName = g.Name };
        }

        internal static UpdateGroupResponse UpdateGroup(UpdateGroupRequest r)
        {
            var g = Find(r.Group?.Id);
            if (r.GroupName != null) { CheckName(r.GroupName, g); g.Name = r.GroupName; }
            return new UpdateGroupResponse();
        }

        internal static ListMembershipResponse ListMembership() => new()
        {
            Groups = groups.Values.Where(g => g.Roles.Values.Any(m => m.Contains(current.TitlePlayerId))).Select(g => new GroupWithRoles
            {
                Group = KeyOf(g),
                GroupName = g.Name,
                Roles = g.Roles.Where(p => p.Value.Contains(current.TitlePlayerId)).Select(p => new GroupRole { RoleId = p.Key }).ToList(),
            }).ToList(),
        };

        internal static ListMembershipOpportunitiesResponse ListOpportunities()
            => new() { Applications = groups.Values.SelectMany(g => ApplicationsOf(g, id => id == current.TitlePlayerId)).ToList() };

        internal static ApplyToGroupResponse Apply(ApplyToGroupRequest r)
        {
            var g = Find(r.Group?.Id);
            if (g.Roles.Values.Any(m => m.Contains(current.TitlePlayerId))) throw new Failure(PlayFabErrorCode.EntityIsAlreadyMember, "Entity is already a member of the group");
            var expires = g.Applications[current.TitlePlayerId] = DateTime.UtcNow.AddDays(30);
            return new ApplyToGroupResponse { Entity = LineageOf(current), Group = KeyOf(g), Expires = expires };
        }

        internal static ListGroupApplicationsResponse ListApplications(ListGroupApplicationsRequest r)
            => new() { Applications = ApplicationsOf(Find(r.Group?.Id), _ => true) };

        static Group TakeApplication(GroupKey group, GroupKey entity)
        {
            var g = Find(group?.Id);
            if (entity?.Id == null || !g.Applications.Remove(entity.Id)) throw new Failure(PlayFabErrorCode.GroupApplicationNotFound, "Group application not found");
            return g;
        }

        internal static EmptyResponse Accept(AcceptGroupApplicationRequest r)
        {
            TakeApplication(r.Group, r.Entity).Roles["members"].Add(r.Entity.Id);
            return new EmptyResponse();
        }

        internal static EmptyResponse RemoveApplication(RemoveGroupApplicationRequest r)
        {
            TakeApplication(r.Group, r.Entity);
            return new EmptyResponse();
        }

        internal static ListGroupMembersResponse ListMembers(ListGroupMembersRequest r) => new()
        {
            Members = Find(r.Group?.Id).Roles.Select(p => new EntityMemberRole
            {
                RoleId = p.Key,
                Members = p.Value.Select(id => LineageOf(ByTitlePlayer(id))).ToList(),
            }).ToList(),
        };

        internal static EmptyResponse RemoveMembers(RemoveMembersRequest r)
        {
            var g = Find(r.Group?.Id);
            if (r.Members == null) throw Invalid("Members is required");
            foreach (var member in r.Members)
                foreach (var role in g.Roles.Values) role.Remove(member?.Id);
            return new EmptyResponse();
        }

        // Entity objects (groups only)

        internal static GetObjectsResponse GetObjects(GetObjectsRequest r)
            => new() { Objects = Find(r.Entity?.Id).Objects.ToDictionary(p => p.Key, p => new ObjectResult { ObjectName = p.Key, EscapedDataObject = p.Value }) };

        internal static SetObjectsResponse SetObjects(SetObjectsRequest r)
        {
            // Only group ids resolve, here and in GetObjects, so a player entity gives
            // GroupNotFound; the real API also keeps objects on player entities.
            var g = Find(r.Entity?.Id);
            if (r.Objects == null || r.Objects.Any(o => string.IsNullOrEmpty(o?.ObjectName))) throw Invalid("every object needs an ObjectName");
            // Only EscapedDataObject is read, and a null one deletes the object. The real API
            // deletes when DeleteObject is set and also accepts DataObject.
            foreach (var o in r.Objects)
            {
                if (o.EscapedDataObject == null) g.Objects.Remove(o.ObjectName);
                else g.Objects[o.ObjectName] = o.EscapedDataObject;
            }
            return new SetObjectsResponse();
        }
    }
}
