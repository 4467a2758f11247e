/*
 * Flips the performance system's FPS limit, based on its current state, each time OnSubmit is
 * invoked.
 */
using NorveZo.Systems;
using UnityEngine;

namespace Utils
{
    public class LimitFPSSettings : MonoBehaviour
    {
        public void OnSubmit()
        {
            var performanceSystem = AppSystems.Instance.PerformanceSystem;
            performanceSystem.SetFPSLimit(!performanceSystem.IsLimitOn);
        }
    }
}
