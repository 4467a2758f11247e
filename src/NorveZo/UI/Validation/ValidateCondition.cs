/*
 * Checks a provider's text with a validator and returns the result. When a display is assigned, it
 * also writes the translated condition in the good or bad colour.
 */
using I2.Loc;
using Sirenix.Serialization;
using TMPro;
using UnityEngine;
using Utils;

namespace NorveZo.UI.Validation
{
    public struct ValidateCondition : IValidateCondition
    {
        [field: OdinSerialize]
        public ITextValidator Validator { get; set; }

        [field: OdinSerialize]
        public TMP_Text Display { get; set; }

        public bool Validate(ITextProvider provider)
        {
            var text = provider.GetText();
            var valid = Validator.Validate(text);

            // The validator's condition is a localization term, translated on every call.
            var condition = LocalizationManager.GetTranslation(Validator.Condition, true, 0, true, false, null, null);

            (Color good, Color bad) = Utils.Utils.GetGoodBadColors();

            if (valid)
            {
                // Valid uses sprite 1 and the good colour, invalid uses sprite 0 and the bad
                // colour; in both, the condition text is indented 2em after the sprite.
                if (Display != null)
                    Display.text = "<color=#" + ColorUtility.ToHtmlStringRGB(good) + "><sprite=1 tint=1><indent=2em>" + condition + "</indent></color>";
            }
            else
            {
                if (Display != null)
                    Display.text = "<color=#" + ColorUtility.ToHtmlStringRGB(bad) + "><sprite=0 tint=1><indent=2em>" + condition + "</indent></color>";
            }
            
            return valid;
        }
    }
}
