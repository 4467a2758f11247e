/*
 * Requests the group list from the web system each time the object is enabled. When Periodic is
 * set, it asks again Period seconds after a result arrives. _fetchPending lets each request made
 * here schedule at most one follow-up, even if other callers also raise OnGetGroups.
 */
using NorveZo.Systems;
using UnityEngine;

namespace NorveZo.Systems.Web {
    public class GetGroupsOnActivate : MonoBehaviour {
        public bool Periodic;
        public float Period;
        
        private bool _fetchPending;

        private void OnEnable() {
            if (AppSystems.Instance != null) {
                AppSystems.Instance.WebSystem.OnGetGroups += WebSystemOnGetGroups;
            }

            GetGroups();
        }

        private void OnDisable() {
            if (AppSystems.Instance != null) {
                AppSystems.Instance.WebSystem.OnGetGroups -= WebSystemOnGetGroups;
            }
        }

        private void GetGroups() {
            if (AppSystems.Instance != null) {
                AppSystems.Instance.WebSystem.GetGroups(false);
                _fetchPending = true;
            }
        }

        private void WebSystemOnGetGroups() {
            // Results that arrive while the object is inactive are ignored, which ends the
            // periodic cycle until the next OnEnable.
            if (!gameObject.activeInHierarchy) {
                return;
            }
            
            if (Periodic && _fetchPending) {
                Invoke(nameof(GetGroups), Period);
                _fetchPending = false;
            }
        }
    }
}
