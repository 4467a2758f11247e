/*
 * Sends a request to join the group typed into Name and shows a loader until the web system
 * answers. Handlers are subscribed on each click and removed on success, on error, or when the
 * view is destroyed.
 */
using NorveZo.Systems;
using PlayFab;
using PlayFab.GroupsModels;
using TMPro;
using UI.Menu;
using UnityEngine;
using Utils;

namespace NorveZo.UI.Accounts
{
    public class JoinGroupView : MonoBehaviour
    {
        public TMP_InputField Name;
        public MenuController Controller;
        public Menu Loader;

        private void OnDestroy()
        {
            var webSystem = AppSystems.Instance.WebSystem;
            webSystem.OnApplyJoinSuccess -= OnApplyJoinGroup;
            webSystem.OnApplyJoinError -= OnApplyJoinGroupError;
        }

        public void OnClickJoin()
        {
            var webSystem = AppSystems.Instance.WebSystem;
            webSystem.OnApplyJoinSuccess += OnApplyJoinGroup;
            webSystem.OnApplyJoinError += OnApplyJoinGroupError;
            webSystem.ApplyToJoinGroup(Name.text);
            // The loader is pushed on top of this view, which is why the handlers below differ in
            // how many times they call Back.
            Controller.SwitchTo(Loader);
        }

        private void OnApplyJoinGroupError(PlayFabErrorCode code)
        {
            var webSystem = AppSystems.Instance.WebSystem;
            webSystem.OnApplyJoinSuccess -= OnApplyJoinGroup;
            webSystem.OnApplyJoinError -= OnApplyJoinGroupError;
            // One Back leaves the loader and returns to the join form for another try.
            Controller.Back();
        }

        private void OnApplyJoinGroup()
        {
            var webSystem = AppSystems.Instance.WebSystem;
            webSystem.OnApplyJoinSuccess -= OnApplyJoinGroup;
            webSystem.OnApplyJoinError -= OnApplyJoinGroupError;
            // Two Backs: the first leaves the loader, the second leaves the join view itself.
            Controller.Back();
            Controller.Back();
        }
    }
}
