/*
 * Creates a group from the typed name and returns to the menu when the result comes back. A click
 * subscribes to the web system's success and error events, starts the request and shows the loader
 * menu. Whichever outcome arrives removes both handlers again.
 */
using NorveZo.Systems;
using NorveZo.Systems.Web;
using PlayFab;
using PlayFab.GroupsModels;
using Sirenix.OdinInspector;
using TMPro;
using UI.Menu;
using UnityEngine;
using Utils;

namespace NorveZo.UI.Accounts
{
    public class CreateGroupView : SerializedMonoBehaviour
    {
        public TMP_InputField Name;
        public MenuController Controller;
        public Menu Loader;
        public GroupListView GroupList;
        
        
        /// <summary>
        /// Removes the handlers if the view is destroyed while a create request is still pending.
        /// </summary>
        private void OnDestroy()
        {
            var webSystem = SingletonScriptableObject<AppSystems>.Instance.WebSystem;
            webSystem.OnCreateGroup -= OnCreateGroup;
            webSystem.OnCreateGroupError -= OnCreateGroupError;
        }

        public void OnClickCreate()
        {
            var webSystem = SingletonScriptableObject<AppSystems>.Instance.WebSystem;
            // Handlers are attached before CreateGroup is called, so a result raised during that
            // call is still received.
            webSystem.OnCreateGroup += OnCreateGroup;
            webSystem.OnCreateGroupError += OnCreateGroupError;
            webSystem.CreateGroup(Name.text);
            Controller.SwitchTo(Loader);
        }

        void OnCreateGroupError(PlayFabErrorCode code) {
            var webSystem = SingletonScriptableObject<AppSystems>.Instance.WebSystem;
            webSystem.OnCreateGroup -= OnCreateGroup;
            webSystem.OnCreateGroupError -= OnCreateGroupError;
            Controller.Back();
        }

        void OnCreateGroup(EntityKeyWrapper groupID)
        {
            var webSystem = SingletonScriptableObject<AppSystems>.Instance.WebSystem;
            webSystem.OnCreateGroup -= OnCreateGroup;
            webSystem.OnCreateGroupError -= OnCreateGroupError;
            
            // Success steps back twice and error steps back once before the new group is opened in
            // GroupList.
            Controller.Back();
            Controller.Back();
            GroupList.OpenGroup(groupID);
        }
    }
}
