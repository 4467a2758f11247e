/*
 * Empty singleton component that marks the transform reparented tooltips move under, so they draw
 * above other UI.
 */
using Utils;

namespace NorveZo.UI
{
    public class TooltipRoot
    : Singleton<TooltipRoot>
    {
    }
}
