/*
 * Declares a source that supplies a text string on request.
 */
namespace NorveZo.UI.Validation
{
    public interface ITextProvider
    {
        string GetText();
    }
}
