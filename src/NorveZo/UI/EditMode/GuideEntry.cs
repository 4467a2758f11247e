/*
 * Guide card that expands on click. Awake writes the title and description terms into every linked
 * label. OnClick brings the card to the front, plays the panel and then the shadow animation, and
 * shows the click-out objects; a second click or a click-out reverses this. OnDownload opens the
 * localized download URL.
 */
using I2.Loc;
using NorveZo.UI.Animation;
using UnityEngine;

namespace NorveZo.UI.EditMode
{
    public class GuideEntry : MonoBehaviour
    {
        [TermsPopup("")]
        public string TitleTerm;

        [TermsPopup("")]
        public string DescriptionTerm;

        [TermsPopup("")]
        public string DownloadUrlTerm;

        public Localize[] Titles;
        public Localize[] Descriptions;

        [Space]
        public LinearAnimation PanelAnimation;

        public LinearAnimation ShadowAnimation;

        public GameObject[] Clickouts;

        private bool isOn;

        protected void Awake()
        {
            transform.localScale = Vector3.one;

            foreach (var title in Titles)
                title.Term = TitleTerm;

            foreach (var desc in Descriptions)
                desc.Term = DescriptionTerm;
        }

        public void OnClick()
        {
            if (isOn)
            {
                OnClickOut();
                return;
            }

            transform.SetAsLastSibling();

            // The shadow tweens in only after the panel finishes.
            PanelAnimation.TweenOn(0.1f, onComplete: () => ShadowAnimation.TweenOn(0.1f));
            foreach (var button in Clickouts)
                button.SetActive(true);

            isOn = true;
        }

        public void OnClickOut()
        {
            foreach (var button in Clickouts)
                button.SetActive(false);
            
            // Closing runs in reverse order: first a quick shadow fade, then the panel.
            ShadowAnimation.TweenOff(0.01f, onComplete: () => PanelAnimation.TweenOff(0.1f));

            isOn = false;
        }

        public void OnDownload()
        {
            Application.OpenURL(LocalizationManager.GetTermTranslation(DownloadUrlTerm));
        }
    }
}
