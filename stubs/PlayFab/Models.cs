// Stand-in for the PlayFab SDK (PlayFab): the request, result and entity models the app uses, as public-field classes. Not PlayFab; see README.
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.SharedModels
{
    /// <summary>
    /// Empty in this stub; the SDK's base request carries an AuthenticationContext.
    /// </summary>
    public class PlayFabRequestCommon { }

    /// <summary>Every result carries the request it answers, as in the SDK.</summary>
    public class PlayFabResultCommon
    {
        public PlayFabRequestCommon Request;
    }
}

namespace PlayFab.ClientModels
{
    public class EntityKey { public string Id; public string Type; }
    /// <summary>
    /// Holds only the entity key; the SDK's also carries EntityToken and TokenExpiration.
    /// </summary>
    public class EntityTokenResponse { public EntityKey Entity; }
    /// <summary>
    /// Empty in this stub, unlike the SDK's UserAccountInfo, which carries fields such as PlayFabId
    /// and Username.
    /// </summary>
    public class UserAccountInfo { }
    public class ContactEmailInfoModel { public string EmailAddress; }

    public class PlayerProfileModel
    {
        public string DisplayName;
        public List<ContactEmailInfoModel> ContactEmailAddresses;
    }

    public class GetPlayerCombinedInfoRequestParams { public bool GetUserAccountInfo; public bool GetPlayerProfile; }
    public class GetPlayerCombinedInfoResultPayload { public UserAccountInfo AccountInfo; public PlayerProfileModel PlayerProfile; }

    public class RegisterPlayFabUserRequest : PlayFabRequestCommon
    {
        public string TitleId, Email, DisplayName, Password;
        public bool? RequireBothUsernameAndEmail;
    }
    public class RegisterPlayFabUserResult : PlayFabResultCommon { public string PlayFabId; public EntityTokenResponse EntityToken; }

    public class LoginWithEmailAddressRequest : PlayFabRequestCommon
    {
        public string TitleId, Email, Password;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }
    public class LoginResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public EntityTokenResponse EntityToken;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class SendAccountRecoveryEmailRequest : PlayFabRequestCommon { public string Email, TitleId; }
    public class SendAccountRecoveryEmailResult : PlayFabResultCommon { }

    public class GetPlayerCombinedInfoRequest : PlayFabRequestCommon { public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class GetPlayerCombinedInfoResult : PlayFabResultCommon { public GetPlayerCombinedInfoResultPayload InfoResultPayload; }

    public class GetPlayerProfileRequest : PlayFabRequestCommon { public string PlayFabId; }
    public class GetPlayerProfileResult : PlayFabResultCommon { public PlayerProfileModel PlayerProfile; }

    public class UpdateUserTitleDisplayNameRequest : PlayFabRequestCommon { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon { }
}

namespace PlayFab.GroupsModels
{
    public class EntityKey { public string Id; public string Type; }

    public class EntityWithLineage
    {
        public EntityKey Key;
        public Dictionary<string, EntityKey> Lineage;
    }

    public class GroupRole { public string RoleId; }
    public class GroupWithRoles { public EntityKey Group; public string GroupName; public List<GroupRole> Roles; }
    public class GroupApplication { public EntityWithLineage Entity; public EntityKey Group; public DateTime Expires; }
    public class EntityMemberRole { public string RoleId; public List<EntityWithLineage> Members; }
    public class EmptyResponse : PlayFabResultCommon { }

    public class CreateGroupRequest : PlayFabRequestCommon { public string GroupName; }
    public class CreateGroupResponse : PlayFabResultCommon { public EntityKey Group; public string GroupName; }
    public class DeleteGroupRequest : PlayFabRequestCommon { public EntityKey Group; }
    public class GetGroupRequest : PlayFabRequestCommon { public EntityKey Group; }
    public class GetGroupResponse : PlayFabResultCommon { public EntityKey Group; public string GroupName; }
    public class UpdateGroupRequest : PlayFabRequestCommon { public EntityKey Group; public string GroupName; }
    public class UpdateGroupResponse : PlayFabResultCommon { }
    /// <summary>
    /// Has no Entity field, so it cannot name another entity, unlike the SDK's request, whose
    /// Entity picks whose memberships are listed.
    /// </summary>
    public class ListMembershipRequest : PlayFabRequestCommon { }
    public class ListMembershipResponse : PlayFabResultCommon { public List<GroupWithRoles> Groups; }
    public class ListMembershipOpportunitiesRequest : PlayFabRequestCommon { }
    public class ListMembershipOpportunitiesResponse : PlayFabResultCommon { public List<GroupApplication> Applications; }
    public class ApplyToGroupRequest : PlayFabRequestCommon { public EntityKey Group; public bool? AutoAcceptOutstandingInvite; }
    public class ApplyToGroupResponse : PlayFabResultCommon { public EntityWithLineage Entity; public EntityKey Group; public DateTime Expires; }
    public class ListGroupApplicationsRequest : PlayFabRequestCommon { public EntityKey Group; }
    public class ListGroupApplicationsResponse : PlayFabResultCommon { public List<GroupApplication> Applications; }
    public class AcceptGroupApplicationRequest : PlayFabRequestCommon { public EntityKey Entity, Group; }
    public class RemoveGroupApplicationRequest : PlayFabRequestCommon { public EntityKey Entity, Group; }
    public class ListGroupMembersRequest : PlayFabRequestCommon { public EntityKey Group; }
    public class ListGroupMembersResponse : PlayFabResultCommon { public List<EntityMemberRole> Members; }
    public class RemoveMembersRequest : PlayFabRequestCommon { public EntityKey Group; public List<EntityKey> Members; }
}

namespace PlayFab.DataModels
{
    public class EntityKey { public string Id; public string Type; }
    public class ObjectResult { public string ObjectName, EscapedDataObject; }
    public class SetObject { public string ObjectName, EscapedDataObject; }

    public class GetObjectsRequest : PlayFabRequestCommon { public EntityKey Entity; public bool? EscapeObject; }
    public class GetObjectsResponse : PlayFabResultCommon { public Dictionary<string, ObjectResult> Objects; }
    public class SetObjectsRequest : PlayFabRequestCommon { public EntityKey Entity; public List<SetObject> Objects; }
    public class SetObjectsResponse : PlayFabResultCommon { }
}

namespace PlayFab.AuthenticationModels { internal static class Empty { } }

namespace PlayFab.Events
{
    /// <summary>The SDK's API event hub; the app only creates it.</summary>
    public class PlayFabEvents
    {
        static PlayFabEvents instance;
        PlayFabEvents() { }
        /// <summary>
        /// The SDK's hub also exposes request and response events for each API call; this one has
        /// none, so no handler can be attached.
        /// </summary>
        public static PlayFabEvents Init() => instance ??= new PlayFabEvents();
    }
}
