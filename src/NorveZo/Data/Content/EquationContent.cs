/*
 * Content block for an equation. GetObject takes a pooled EquationContent object from the
 * singleton factory and begins it with the term key, font size and a back reference to this block.
 */
using FactorySystem;
using I2.Loc;
using NorveZo.UI.Content;
using UnityEngine;

namespace NorveZo.Data.Content
{
	public class EquationContent : ContentComponent
	{
		/// <summary>
		/// Holds a localisation term key picked in the inspector, passed on unchanged as TextTerm.
		/// </summary>
		[TermsPopup("")]
		public string Content;
		public float FontSize;
		
		protected override EContentComponent ContentPrefab => EContentComponent.EquationContent;

		public override IPooledObject GetObject()
		{
			var o = SingletonFactory<EContentComponent, ContentComponentFactory>.GetObject(ContentPrefab);
			o.Begin(new EquationContentProperties()
			{
				Reference = this,
				TextTerm = Content,
				FontSize = FontSize
			});

			return o;
		}

		public class EquationContentProperties : ContentProperties
		{
			public float FontSize;
			public string TextTerm;
		}
	}
}
