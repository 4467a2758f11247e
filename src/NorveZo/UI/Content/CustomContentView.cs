/*
 * Content view with no properties of its own, using EmptyProperties.
 */
using static NorveZo.Data.Content.CustomContent;

namespace NorveZo.UI.Content
{
    public class CustomContentView : ContentView<EmptyProperties>
    {
    }
}
