/*
 * Picks one of two localization terms, depending on whether the license is valid, each time the
 * object is enabled.
 */
using I2.Loc;
using NorveZo.Systems;
using UnityEngine;

namespace Utils
{
    public class LicenseText : MonoBehaviour
    {
        [TermsPopup]
        public string TeacherLicense;
        [TermsPopup]
        public string NoLicense;

        private Localize loc;

        private void Awake()
        {
            // Needs a Localize component on the same object; Awake runs before the first OnEnable,
            // so loc is set in time.
            loc = GetComponent<Localize>();
        }

        private void OnEnable()
        {
            loc.Term = AppSystems.Instance.LicenseSystem.IsLicenseValid ? TeacherLicense : NoLicense;
        }
    }
}
