/*
 * Accepts text in which RegexMatch matches anywhere, unless the pattern itself is anchored, and
 * stores the last result in correct. Condition returns the inspector-chosen localization term.
 */
using I2.Loc;
using System.Text.RegularExpressions;
using UnityEngine;

namespace NorveZo.UI.Validation
{
    public struct RegexValidator
    : ITextValidator
    {
        public bool correct;
        public string RegexMatch;

        [TermsPopup(""), SerializeField]
        string _condition;

        public string Condition { get { return _condition; } }

        public bool Validate(string text)
        {
            correct = Regex.IsMatch(text, RegexMatch);
            return correct;
        }
    } // RegexValidator
} // NorveZo.UI.Validation
