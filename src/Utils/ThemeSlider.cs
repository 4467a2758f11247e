/*
 * Shows the normal or override color mode on a slider with the value reversed. The slider snaps to
 * it on enable and eases toward it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    public class ThemeSlider
        : MonoBehaviour
    {
        public bool Override;
        public Slider slider;

        private void OnEnable()
        {
#pragma warning disable CS0618
            var value = Override
            ? SingletonScriptableObject<ColorPresetSettings>.Instance.OverrideColorMode
            : SingletonScriptableObject<ColorPresetSettings>.Instance.ColorMode;
#pragma warning restore CS0618

            // Abs(mode − 1) maps mode 0 to 1 and mode 1 to 0.
            slider.value = Mathf.Abs((int)value - 1.0f); // Reverse value
        }

        private void Update()
        {
#pragma warning disable CS0618
            var value = Override
            ? SingletonScriptableObject<ColorPresetSettings>.Instance.OverrideColorMode
            : SingletonScriptableObject<ColorPresetSettings>.Instance.ColorMode;
#pragma warning restore CS0618

            // The easing factor is 18 × frame time, about 0.3 at 60 frames per second, so each
            // frame covers roughly 30% of the remaining distance.
            slider.value = Mathf.Lerp(slider.value, Mathf.Abs((int)value - 1.0f), Time.deltaTime * 18.0f);
        }
    } // ThemeSlider
} // Utils
