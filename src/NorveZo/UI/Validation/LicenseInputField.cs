/*
 * Handles typing in one license segment. The text is upper-cased without raising another change
 * event. Focus moves to the next field once this field's tooltip validators pass, and the screen
 * then re-checks whether Accept can be enabled.
 */
using UnityEngine;
using System.Globalization;
using TMPro;

namespace NorveZo.UI.Validation
{
    public class LicenseInputField
        : MonoBehaviour
    {
        public LicenseScreenMenu Screen;
        public TMP_InputField Input;
        public KeyboardNavigation Nav;
        public Tooltip Tooltip;

        public void OnInput(string value)
        {
            Input.SetTextWithoutNotify(Input.text.ToUpper(CultureInfo.CurrentCulture));
            if (Tooltip.ValidateAll())
            {
                Nav.Next();
            }

            Screen.ValidateInput();
        }
    } // LicenseInputField
} // NorveZo.UI.Validation
