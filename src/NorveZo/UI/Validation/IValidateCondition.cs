/*
 * Declares a condition that exposes a text validator and validates against a text provider.
 */
namespace NorveZo.UI.Validation
{
    public interface IValidateCondition
    {
        ITextValidator Validator { get; }

        bool Validate(ITextProvider provider);
    }
}
