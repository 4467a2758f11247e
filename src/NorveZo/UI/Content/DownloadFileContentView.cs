/*
 * Pooled content view with a localized label, and a handler that opens the URL translated from the
 * properties' URL term.
 */
using I2.Loc;
using static NorveZo.Data.Content.DownloadFileContent;
using TMPro;
using UnityEngine;

namespace NorveZo.UI.Content
{
    public class DownloadFileContentView : ContentView<DownloadFileContentProperties>
    {
        public TextMeshProUGUI Text;
        public Localize Loc;

        public void OnDownload()
        {
            Application.OpenURL(LocalizationManager.GetTermTranslation(Properties.UrlTerm));
        }

        protected override void OnBegin()
        {
            base.OnBegin();

            Loc.Term = Properties.TextTerm;
            // The base size is 14 in edit mode and 20 otherwise, then scaled by FontSize; for
            // example, 1.5 gives 21 or 30.
            Text.fontSize = EditMode.EditModeSwitch.IsEditMode ? 14 : 20;
            Text.fontSize *= Properties.FontSize;
        }
    }
}
