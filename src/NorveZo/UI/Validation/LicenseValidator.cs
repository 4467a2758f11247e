/*
 * Accepts text that splits on '-' into exactly Words parts of exactly Letters characters each.
 * E.g. Words 4 and Letters 4 accept "AB12-CD34-EF56-GH78" but reject "AB12-CD34" and
 * "AB1-CD34-EF56-GH78". Text without a dash counts as one word.
 */
using I2.Loc;
using System;
using UnityEngine;

namespace NorveZo.UI.Validation
{
    public struct LicenseValidator
    : ITextValidator
    {
        public int Words;
        public int Letters;

        [TermsPopup(""), SerializeField]
        string _condition;

        public string Condition { get { return _condition; } }

        public bool Validate(string text)
        {
            var split = text.Split('-');

            if (split.Length == Words)
            {
                // check the length of the words
                foreach (var item in split)
                {
                    if (item.Length != Letters)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }
    } // LicenseValidator
} // NorveZo.UI.Validation
