/*
 * Opens the shared preview popup for the linked inline video view.
 */
using UnityEngine;

namespace NorveZo.UI.Content
{
    public class VideoPreviewButton : MonoBehaviour
    {
        public VideoContentView Content;

        public void OnClick()
        {
            VideoPreviewPopup.Instance.Show(Content);
        }
    }
}
