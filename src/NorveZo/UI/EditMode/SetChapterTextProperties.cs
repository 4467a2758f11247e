/*
 * Shows whether a chapter is enabled. Enabled text is normal at EnabledAlpha; disabled text is
 * struck through at DisabledAlpha. The same alpha is written to both the text colour and the
 * colour preset set.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using Utils;

namespace NorveZo.UI.EditMode
{
    public class SetChapterTextProperties : SerializedMonoBehaviour
    {
        public TextMeshProUGUI TextMesh;
        public ColorPresetSet ColorSet;
        [Range(0, 1)] public float EnabledAlpha;
        [Range(0, 1)] public float DisabledAlpha;

        public void Set(bool state)
        {
            TextMesh.fontStyle = state ? FontStyles.Normal : FontStyles.Strikethrough;
            var color = TextMesh.color;
            color.a = state ? EnabledAlpha : DisabledAlpha;
            ColorSet.Alpha = state ? EnabledAlpha : DisabledAlpha;
            TextMesh.color = color;
        }
    }
}
