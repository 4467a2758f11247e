/*
 * Singleton popup for viewing a sprite: Show sets the preview image, then asks the menu controller
 * singleton to pop up this menu.
 */
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI.Content
{
    public class ImagePreviewPopup : Singleton<ImagePreviewPopup>
    {
        public Image Preview;

        public Menu ThisMenu;

        public void Show(Sprite sprite)
        {
            Preview.sprite = sprite;
            MenuControllerSingleton.Instance.PopupTo(ThisMenu);
        }
    }
}
