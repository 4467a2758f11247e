/*
 * Asks for a new group name and sends the rename. The popup closes right after sending, and the
 * displayed name changes only when the web system raises OnRenameGroup.
 */
using PlayFab.GroupsModels;
using UnityEngine;
using UI.Menu;
using Utils;
using NorveZo.Systems;
using TMPro;

namespace NorveZo.UI.Accounts
{
    public class RenameGroupPopup : MonoBehaviour
    {
        public TMP_Text NameDisplay;
        public TMP_Text Id;
        public TMP_Text OldName;
        public TMP_InputField NewName;
        public MenuController Controller;
        public Menu This;
        private EntityKey _entity;
        private void Awake()
        {
            // Subscribed for the component's whole life, so any rename event updates NameDisplay,
            // not only renames sent from this popup.
            AppSystems.Instance.WebSystem.OnRenameGroup += OnRenameGroup;
        }

        private void OnDestroy()
        {
            AppSystems.Instance.WebSystem.OnRenameGroup -= OnRenameGroup;
        }

        public void Show(string groupName, EntityKey key)
        {
            _entity = key;
            OldName.text = groupName;
            Id.text = key.Id;
            Controller.SwitchTo(This);
        }

        public void OnAccept()
        {
            AppSystems.Instance.WebSystem.RenameGroup(_entity, NewName.text);
            Controller.Back();
        }

        private void OnRenameGroup(string oldName, string newName)
        {
            // Trims the name the same way as the group lists: drops the last six characters, then
            // surrounding whitespace.
            var name = newName.Substring(0, newName.Length - 6).Trim();
            NameDisplay.text = name;
        }
    }
}
