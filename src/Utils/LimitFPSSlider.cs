/*
 * Mirrors the FPS-limit state on a slider: it snaps to 0 or 1 on enable, then eases toward it
 * every frame at the same rate as DisplaySlider.
 */
using NorveZo.Systems;
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    public class LimitFPSSlider : MonoBehaviour
    {
        public Slider slider;

        private void OnEnable()
        {
            var isOn = AppSystems.Instance.PerformanceSystem.IsLimitOn ? 1 : 0;
            slider.value = Mathf.Abs(isOn);
        }

        private void Update()
        {
            var isOn = AppSystems.Instance.PerformanceSystem.IsLimitOn ? 1 : 0;
            slider.value = Mathf.Lerp(slider.value, Mathf.Abs(isOn), Time.deltaTime * 18f);
        }
    }
}
