/*
 * Declares a text check that exposes its condition string and a boolean Validate.
 */
namespace NorveZo.UI.Validation
{
    public interface ITextValidator
    {
        string Condition { get; }
        bool Validate(string text);
    }
}
