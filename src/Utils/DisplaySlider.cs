/*
 * Animates a slider toward 1 while the screen is full-screen and toward 0 otherwise, snapping to
 * the value on enable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    public class DisplaySlider : MonoBehaviour
    {
        public Slider slider;

        private void OnEnable()
        {
            var isFullscreen = Screen.fullScreen ? 1 : 0;
            slider.value = Mathf.Abs(isFullscreen);
        }

        private void Update()
        {
            var isFullscreen = Screen.fullScreen ? 1 : 0;
            // At 60 fps the factor is about 0.3, so the slider closes about 30% of the remaining
            // gap each frame.
            slider.value = Mathf.Lerp(slider.value, Mathf.Abs(isFullscreen), Time.deltaTime * 18f);
        }
    }
}
