using UnityEngine;

#pragma warning disable CS0618
namespace Utils
{
    /// <summary>
    /// Flips between Light and Dark, on the override mode when Override is set and on the normal
    /// mode otherwise.
    /// </summary>
    public class ThemeSwitch
        : MonoBehaviour
    {
        public bool Override;

        public void OnSubmit()
        {
            // Any mode other than Light becomes Light, so only Light turns into Dark.
            if (Override)
            {
                SingletonScriptableObject<ColorPresetSettings>.Instance.OverrideColorMode
                    = SingletonScriptableObject<ColorPresetSettings>.Instance.OverrideColorMode == ColorPresetSettings.EColorMode.Light
                    ? ColorPresetSettings.EColorMode.Dark
                    : ColorPresetSettings.EColorMode.Light;
            }
            else
            {
                SingletonScriptableObject<ColorPresetSettings>.Instance.ColorMode
                    = SingletonScriptableObject<ColorPresetSettings>.Instance.ColorMode == ColorPresetSettings.EColorMode.Light
                    ? ColorPresetSettings.EColorMode.Dark
                    : ColorPresetSettings.EColorMode.Light;
            }
        }
    }
} // Utils
