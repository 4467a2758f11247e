/*
 * Opens the shared image preview popup with whatever sprite its image holds at click time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NorveZo.UI.Content
{
    public class ImagePreviewButton : MonoBehaviour
    {
        public Image image;

        public void OnClick()
        {
            ImagePreviewPopup.Instance.Show(image.sprite);
        }
    }
}
