/*
 * Shows a localized text block with a scaled font and an optional tooltip button. Begin sets the
 * term, the size and the tooltip state. End clears and hides the tooltip override when the content
 * has one.
 */
using I2.Loc;
using NorveZo.Data.Content;
using NorveZo.UI.EditMode;
using TMPro;
using UnityEngine;

namespace NorveZo.UI.Content
{
    public class TextContentView : ContentView<TextContent.TextContentProperties>
    {
        public TextMeshProUGUI Text;
        public Localize Loc;
        public Tooltip Tooltip;
        public Localize TooltipLoc;
        public GameObject TooltipButton;

        protected override void OnBegin()
        {
            base.OnBegin();
            Loc.Term = Properties.TextTerm;
            // Properties.FontSize multiplies a base of 14 in edit mode or 20 elsewhere, so 0.8
            // gives 16.
            Text.fontSize = (EditModeSwitch.IsEditMode ? 14 : 20) * Properties.FontSize;

            if (Properties.HasTooltip)
            {
                if (TooltipButton != null) TooltipButton.SetActive(true);
                if (TooltipLoc != null) TooltipLoc.Term = Properties.TooltipContent;
            }
            else
            {
                if (TooltipButton != null) TooltipButton.SetActive(false);
            }
        }

        protected override void OnEnd()
        {
            base.OnEnd();
            if (Properties.HasTooltip && Tooltip != null)
            {
                Tooltip.ClearOverride();
                Tooltip.Show(false);
            }
        }
    }
}
