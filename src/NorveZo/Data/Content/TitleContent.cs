/*
 * A text content variant that uses the TitleContent prefab key and passes its own tooltip flag and
 * tooltip term into the shared properties type.
 */
using FactorySystem;
using I2.Loc;
using NorveZo.UI.Content;
using UnityEngine;

namespace NorveZo.Data.Content
{
    public class TitleContent : TextContent
    {
        public bool     HasTooltip;
        [TermsPopup]
        public string   TooltipContent;
        protected override EContentComponent ContentPrefab => EContentComponent.TitleContent;

        /// <summary>
        /// Builds the whole properties object instead of calling the base, so any field added to
        /// the base version must be added here too.
        /// </summary>
        protected override TextContentProperties GetProperties()
        {
            return new TextContentProperties
            {
                Reference   = this,
                TextTerm    = Content,
                FontSize    = FontSize,
                HasTooltip  = HasTooltip,
                TooltipContent = TooltipContent
            };
        }
    }
}
