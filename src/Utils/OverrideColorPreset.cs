/*
 * Puts ColorPresetSettings into override mode while this object is enabled and back to normal when
 * it is disabled.
 */
using UnityEngine;

namespace Utils
{
    public class OverrideColorPreset : MonoBehaviour
    {
        private void OnEnable() => ColorPresetSettings.Instance.SetOverride();
        private void OnDisable() => ColorPresetSettings.Instance.SetNormal();
    }
}
