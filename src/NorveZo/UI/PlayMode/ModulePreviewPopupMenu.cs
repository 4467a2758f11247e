/*
 * Sets up the open button of the module preview popup from the license and module state. With a
 * valid license the button always shows, and a disabled module gets the teacher prompt and teacher
 * wording. Without a license the regular wording is used, and the button appears only for enabled
 * modules.
 */
using I2.Loc;
using NorveZo.Systems;
using UnityEngine;
using Utils;

namespace NorveZo.UI.PlayMode
{
    public class ModulePreviewPopupMenu : MonoBehaviour
    {
        public GameObject Button;
        public Localize ButtonLoc;

        [TermsPopup("")]
        public string TeacherOpenTerm;
        public GameObject TeacherPrompt;

        [TermsPopup("")]
        public string RegularOpenTerm;

        void OnEnable()
        {
            if (SingletonScriptableObject<AppSystems>.Instance.LicenseSystem.IsLicenseValid)
            {
                Button.SetActive(true);

                if (SingletonScriptableObject<AppSystems>.Instance.DataSystem.CurrentModule.IsEnabled)
                {
                    TeacherPrompt.SetActive(false);
                    ButtonLoc.Term = RegularOpenTerm;
                    return;
                }

                TeacherPrompt.SetActive(true);
                ButtonLoc.Term = TeacherOpenTerm;
                return;
            }

            // Without a valid license the teacher prompt is never shown.
            ButtonLoc.Term = RegularOpenTerm;
            TeacherPrompt.SetActive(false);

            if (SingletonScriptableObject<AppSystems>.Instance.DataSystem.CurrentModule.IsEnabled)
            {
                Button.SetActive(true);
                return;
            }

            Button.SetActive(false);
        }
    }
}
