/*
 * Produces a pooled text view. GetObject asks ContentComponentFactory for an instance of this
 * component's prefab key and starts it with properties from GetProperties. Subclasses override the
 * key and the properties to reuse the same flow.
 */
using FactorySystem;
using I2.Loc;
using NorveZo.UI.Content;
using UnityEngine;

namespace NorveZo.Data.Content
{
    public class TextContent : ContentComponent
    {
        /// <summary>
        /// Holds a term key, which is passed to the view as TextTerm.
        /// </summary>
        [TermsPopup]
        public string       Content;
        public float        FontSize;
        
        protected override EContentComponent ContentPrefab => EContentComponent.TextContent;

        public override IPooledObject GetObject()
        {
            var obj = ContentComponentFactory.GetObject(ContentPrefab);
            obj.Begin(GetProperties());

            return obj;
        }

        protected virtual TextContentProperties GetProperties()
        {
            return new TextContentProperties
            {
                Reference   = this,
                TextTerm    = Content,
                FontSize    = FontSize,
                HasTooltip  = false,
                TooltipContent = null
            };
        }
        
        /// <summary>
        /// TitleContent uses this type too, while this base always sends HasTooltip false and a
        /// null TooltipContent.
        /// </summary>
        public class TextContentProperties : ContentProperties
        {
            public float FontSize;
            public string TextTerm;
            public bool HasTooltip;
            public string TooltipContent;
        }
    }
}
