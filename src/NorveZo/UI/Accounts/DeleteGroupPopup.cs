/*
 * Confirms and carries out a group deletion. Show stores the key and displays the name and id, and
 * accepting sends the delete request and shows the loading menu. The web system's delete event is
 * subscribed for the component's whole lifetime; when it fires, it quits this popup's controller
 * and steps the parent controller back.
 */
using NorveZo.Systems;
using NorveZo.Systems.Web;
using PlayFab.GroupsModels;
using TMPro;
using UI.Menu;
using UnityEngine;
using Utils;

namespace NorveZo.UI.Accounts
{
    public class DeleteGroupPopup : MonoBehaviour
    {
        public TMP_Text GroupName;
        public TMP_Text GroupCode;
        public MenuController Parent;
        public MenuController Controller;
        public Menu Popup, Loading;

        /// <summary>
        /// Key kept from Show until OnAccept; it stays default until Show runs.
        /// </summary>
        EntityKey _entity;

        void Awake()
        {
            SingletonScriptableObject<AppSystems>.Instance.WebSystem.OnDeleteGroup += OnDeleteGroup;
        }

        void OnDestroy()
        {
            SingletonScriptableObject<AppSystems>.Instance.WebSystem.OnDeleteGroup -= OnDeleteGroup;
        }

        public void Show(string groupName, EntityKey key)
        {
            _entity = key;
            GroupName.text = groupName;
            GroupCode.text = key.Id;
            Controller.SwitchTo(Popup);
        }

        public void OnAccept()
        {
            SingletonScriptableObject<AppSystems>.Instance.WebSystem
                .DeleteGroup(_entity);
            Controller.SwitchTo(Loading);
        }

        void OnDeleteGroup()
        {
            Controller.Quit();
            Parent.Back();
        }
    }
}
