using UnityEngine;

#pragma warning disable CS0618
namespace Utils
{
    /// <summary>
    /// Flips between White and Dark, on the override mode when Override is set and on the normal
    /// mode otherwise.
    /// </summary>
    public class ThemeSwitch
        : MonoBehaviour
    {
        public bool Override;

        public void OnSubmit()
        {
            // Any mode other than White becomes White, so only White turns into Dark.
            if (Override)
            {
                SingletonScriptableObject<ColorPresetSettings>.Instance.OverrideColorMode
                    = SingletonScriptableObject<ColorPresetSettings>.Instance.OverrideColorMode == ColorPresetSettings.EColorMode.White
                    ? ColorPresetSettings.EColorMode.Dark
                    : ColorPresetSettings.EColorMode.White;
            }
            else
            {
                SingletonScriptableObject<ColorPresetSettings>.Instance.ColorMode
                    = SingletonScriptableObject<ColorPresetSettings>.Instance.ColorMode == ColorPresetSettings.EColorMode.White
                    ? ColorPresetSettings.EColorMode.Dark
                    : ColorPresetSettings.EColorMode.White;
            }
        }
    }
} // Utils
