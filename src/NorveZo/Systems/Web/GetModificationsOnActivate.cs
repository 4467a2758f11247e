/*
 * Fetches module modifications for the data system's current group on enable and, when Periodic is
 * set, again Period seconds after each result. As with the group fetcher, _fetchPending allows one
 * rescheduled fetch per request made here. Unlike it, a missing registry does not skip the fetch
 * but retries it later.
 */
using UnityEngine;

namespace NorveZo.Systems.Web {
    public class GetModificationsOnActivate : MonoBehaviour {
        public bool Periodic;
        public float Period;
        
        private bool _fetchPending;

        private void OnEnable() {
            if (AppSystems.Instance != null) {
                AppSystems.Instance.WebSystem.OnGetModuleModifications += WebSystemOnGetModuleModifications;
            }

            GetMods();
        }

        private void OnDisable() {
            if (AppSystems.Instance != null) {
                AppSystems.Instance.WebSystem.OnGetModuleModifications -= WebSystemOnGetModuleModifications;
            }
        }

        private void GetMods() {
            // The flag is set before the registry check, so it is also set on the attempts that
            // only schedule a retry.
            _fetchPending = true;
            
            if (AppSystems.Instance != null) {
                // CurrentGroup is read at call time, so a change of group takes effect on the next
                // periodic fetch.
                AppSystems.Instance.WebSystem.GetModuleModifications(
                    AppSystems.Instance.DataSystem.CurrentGroup,
                    null, 
                    null);
            }
            else {
                // Retries until the registry exists, even when Periodic is off, through OnEnable so
                // that the result handler is subscribed too.
                Invoke(nameof(OnEnable), Period);
            }
        }

        private void WebSystemOnGetModuleModifications() {
            if (!gameObject.activeInHierarchy) {
                return;
            }
            
            if (Periodic && _fetchPending) {
                Invoke(nameof(GetMods), Period);
                _fetchPending = false;
            }
        }
    }
}
