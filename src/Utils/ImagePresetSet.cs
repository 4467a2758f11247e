/*
 * Swaps an Image's sprite between a white and a dark version according to the stored ColorMode. It
 * checks on enable, on inspector edits and on every fifth LateUpdate. It reads ColorMode directly,
 * so an active override in ColorPresetSettings does not change which sprite is shown.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    public class ImagePresetSet : MonoBehaviour
    {
        public Image Image;
        [Space]
        public Sprite WhiteImage;
        public Sprite DarkImage;

        private int frame;

        private void LateUpdate()
        {
            frame++;
            if (frame % 5 == 0)
            {
                frame = 0;
                Adjust();
            }
        }

        private void OnEnable() => Adjust();
        private void OnValidate() => Adjust();

        private void Adjust()
        {
            if (Image == null || ColorPresetSettings.Instance == null)
            {
                return;
            }

            switch (ColorPresetSettings.Instance.ColorMode)
            {
                case ColorPresetSettings.EColorMode.White:
                    // Assigns only when the sprite differs, which avoids re-setting the same
                    // sprite on every check.
                    if (Image.sprite != WhiteImage)
                    {
                        Image.sprite = WhiteImage;
                    }

                    break;
                case ColorPresetSettings.EColorMode.Dark:
                    if (Image.sprite != DarkImage)
                    {
                        Image.sprite = DarkImage;
                    }

                    break;
                default:
                    // Reached only when the stored mode int is outside the two named values.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
