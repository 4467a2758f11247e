/*
 * Gives validators the current text of a TextMeshPro input field, read again on each call.
 */
using TMPro;
using Sirenix.OdinInspector;

namespace NorveZo.UI.Validation
{
    public struct InputFieldTextProvider
    : ITextProvider
    {
        public TMP_InputField InputField;

        public string GetText()
        {
            return InputField.text;
        }
    } // InputFieldTextProvider
} // NorveZo.UI.Validation
