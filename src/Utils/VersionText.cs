/*
 * Writes the application version into the TextMeshPro text on the same object each time it is
 * enabled.
 */
using TMPro;
using UnityEngine;

namespace Utils
{
    public class VersionText
        : MonoBehaviour
    {
        private TMP_Text _text;

        void OnEnable() => GetComponent<TMP_Text>().text = Application.version;

        void OnValidate()
        {
            if (_text == null)
            {
                _text = GetComponent<TMP_Text>();
            }
        }
    } // VersionText
} // Utils
