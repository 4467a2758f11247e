/*
 * Sends a new display name to the web system and returns to the previous menu at once, without
 * waiting for the result. The old name is filled in on enable. NameDisplay is refreshed from the
 * profile when the rename event fires, and that handler stays subscribed from Awake until
 * destruction.
 */
using NorveZo.Systems;
using TMPro;
using UI.Menu;
using UnityEngine;

namespace NorveZo.UI.Accounts {
    public class RenameUserPopup : MonoBehaviour {
        public TMP_Text NameDisplay;
        public TMP_Text OldName;
        public TMP_InputField NewName;
        public MenuController Controller;

        private void Awake() {
            AppSystems.Instance.WebSystem.OnUserRename += OnUserRename;
        }

        private void OnDestroy() {
            AppSystems.Instance.WebSystem.OnUserRename -= OnUserRename;
        }

        private void OnEnable() {
            OldName.text = AppSystems.Instance.WebSystem.UserProfile.DisplayName;
        }

        public void OnAccept() {
            AppSystems.Instance.WebSystem.RenameUser(NewName.text);
            Controller.Back();
        }

        private void OnUserRename() {
            NameDisplay.text = AppSystems.Instance.WebSystem.UserProfile.DisplayName;
        }
    }
}
