/*
 * Asset holding the six palette colours that ColorPresetSet reads and copies, applying its own
 * alpha to each.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Utils
{
    [CreateAssetMenu(menuName = "NorveZo/ColorSet")]
    public class ColorSet : SerializedScriptableObject
    {
        public Color PrimaryColor;
        public Color SecondaryColor;
        public Color AdditionalColor;
        public Color TextColor;
        public Color GoodColor;
        public Color BadColor;
    }
}
