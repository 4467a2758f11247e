/*
 * Accepts text of at least Length characters; e.g. Length 4 accepts "ABCD" and rejects "ABC".
 * Condition returns the localization term chosen in the inspector.
 */
using I2.Loc;
using UnityEngine;

namespace NorveZo.UI.Validation
{
    public struct LengthValidator
    : ITextValidator
    {
        public int Length;

        [TermsPopup(""), SerializeField]
        string _condition;

        public string Condition { get { return _condition; } }

        public bool Validate(string text)
        {
            return text.Length >= Length;
        }
    } // LengthValidator
} // NorveZo.UI.Validation
