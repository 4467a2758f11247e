// Stand-in for the PlayFab SDK (PlayFab): the client, groups and data API calls the app makes, answered by the in-memory title. Not PlayFab; see README.
using System;
using PlayFab.ClientModels;
using PlayFab.DataModels;
using PlayFab.GroupsModels;
using S = PlayFab.LocalTitle;
using Fail = System.Action<PlayFab.PlayFabError>;

namespace PlayFab
{
    /// <summary>Only the codes this stand-in answers with; the numbers of the first six are PlayFab's.</summary>
    public enum PlayFabErrorCode
    {
        Success = 0,
        InvalidParams = 1000,
        AccountNotFound = 1001,
        EmailAddressNotAvailable = 1006,
        NotAuthenticated = 1074,
        InvalidEmailOrPassword = 1142,
        /// <summary>
        /// From here on the codes take the next numbers, 1143 to 1146, which are not the SDK's
        /// values for these names.
        /// </summary>
        GroupNotFound,
        GroupNameNotAvailable,
        GroupApplicationNotFound,
        EntityIsAlreadyMember,
    }

    /// <summary>
    /// Only the code and message here; the SDK's error also carries the HTTP status, error details
    /// and GenerateErrorReport.
    /// </summary>
    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
    }

    /// <summary>Callbacks run on a later frame, never inside the call.</summary>
    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn() => S.LoggedIn;
        public static void ForgetAllCredentials() => S.SignOut();

        /// <summary>
        /// Unlike the SDK, these calls take no customData or extraHeaders arguments and send no web
        /// request; LocalTitle gives the answer.
        /// </summary>
        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, false, () => S.Register(request), r => S.SignIn(r.PlayFabId));

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, false, () => S.Login(request), r => S.SignIn(r.PlayFabId));

        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, false, () => S.Recover(request));

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.CombinedInfo(request));

        public static void GetPlayerProfile(GetPlayerProfileRequest request, Action<GetPlayerProfileResult> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.Profile(request));

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.Rename(request));
    }

    public static class PlayFabGroupsAPI
    {
        public static void CreateGroup(CreateGroupRequest request, Action<CreateGroupResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.CreateGroup(request));

        public static void DeleteGroup(DeleteGroupRequest request, Action<EmptyResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.DeleteGroup(request));

        public static void GetGroup(GetGroupRequest request, Action<GetGroupResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.GetGroup(request));

        public static void UpdateGroup(UpdateGroupRequest request, Action<UpdateGroupResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.UpdateGroup(request));

        public static void ListMembership(ListMembershipRequest request, Action<ListMembershipResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, S.ListMembership);

        public static void ListMembershipOpportunities(ListMembershipOpportunitiesRequest request, Action<ListMembershipOpportunitiesResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, S.ListOpportunities);

        public static void ApplyToGroup(ApplyToGroupRequest request, Action<ApplyToGroupResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.Apply(request));

        public static void ListGroupApplications(ListGroupApplicationsRequest request, Action<ListGroupApplicationsResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.ListApplications(request));

        public static void AcceptGroupApplication(AcceptGroupApplicationRequest request, Action<EmptyResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.Accept(request));

        public static void RemoveGroupApplication(RemoveGroupApplicationRequest request, Action<EmptyResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.RemoveApplication(request));

        public static void ListGroupMembers(ListGroupMembersRequest request, Action<ListGroupMembersResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.ListMembers(request));

        public static void RemoveMembers(RemoveMembersRequest request, Action<EmptyResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.RemoveMembers(request));
    }

    public static class PlayFabDataAPI
    {
        public static void GetObjects(GetObjectsRequest request, Action<GetObjectsResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.GetObjects(request));

        public static void SetObjects(SetObjectsRequest request, Action<SetObjectsResponse> resultCallback, Fail errorCallback)
            => S.Run(request, resultCallback, errorCallback, true, () => S.SetObjects(request));
    }
}
