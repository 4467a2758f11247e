/*
 * Text provider that reads its text from a TextMeshPro text component.
 */
using TMPro;
using Utils;

namespace NorveZo.UI.Validation
{
    public struct TextComponentTextProvider : ITextProvider
    {
        public TMP_Text Text;

        public string GetText()
        {
            return Text.text;
        }
    }
}
