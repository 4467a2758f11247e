/*
 * Holds the white and dark colour sets and returns one as the active set. The choice follows a
 * colour mode persisted in PlayerPrefs or, while an override is switched on, a second persisted
 * override mode.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Utils
{
    [CreateAssetMenu(menuName = "NorveZo/ColorPresetSettings", fileName = "ColorPresetSettings")]
    public class ColorPresetSettings : SingletonScriptableObject<ColorPresetSettings>
    {
        public ColorSet DarkModeSet;
        public ColorSet WhiteModeSet;

        public enum EColorMode
        {
            White,
            Dark
        }

        public EColorMode ColorMode
        {
            // Reads the stored int and casts it back to the enum; with no stored value the mode is
            // Dark.
            get => (EColorMode)PlayerPrefs.GetInt("CurrentColorMode", (int)EColorMode.Dark);
            set => PlayerPrefs.SetInt("CurrentColorMode", (int)value);
        }

        public EColorMode OverrideColorMode
        {
            // Uses its own key with White as the default, so the override mode is independent of
            // ColorMode.
            get => (EColorMode)PlayerPrefs.GetInt("CurrentOverrideColorMode", (int)EColorMode.White);
            set => PlayerPrefs.SetInt("CurrentOverrideColorMode", (int)value);
        }

        public ColorSet ActiveColorSet
        {
            get
            {
                // A stored int other than 0 or 1 reaches the default branch and throws.
                switch (isOverride ? OverrideColorMode : ColorMode)
                {
                    case EColorMode.White:
                        return WhiteModeSet;
                    case EColorMode.Dark:
                        return DarkModeSet;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Not persisted; it lives on the loaded asset instance and is toggled only by SetOverride
        /// and SetNormal.
        /// </summary>
        private bool isOverride = false;

        public void SetNormal() => isOverride = false;

        public void SetOverride() => isOverride = true;

        private void ResetPrefs()
        {
            // Removing both keys makes the getters fall back to Dark and White.
            PlayerPrefs.DeleteKey("CurrentColorMode");
            PlayerPrefs.DeleteKey("CurrentOverrideColorMode");
        }
    }
}
