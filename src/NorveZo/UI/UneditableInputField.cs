/*
 * Keeps an input field showing a value set from code. Every change or end of edit writes the
 * stored value back, so typing never sticks. The stored value is null until SetValue runs.
 */
using TMPro;
using UnityEngine;

namespace NorveZo.UI
{
    public class UneditableInputField
        : MonoBehaviour
    {
        public TMP_InputField InputField;

        string _value;

        public void OnEndEdit(string v)
        {
            InputField.text = _value;
        }

        public void OnValueChange(string v)
        {
           InputField.text = _value;
        }

        public void SetValue(string value)
        {
            _value = value;
            InputField.text = value;
        }
    } // UneditableInputField
} // NorveZo.UI
