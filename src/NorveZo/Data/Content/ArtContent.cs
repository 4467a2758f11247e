/*
 * Describes an image-with-caption content block and turns it into a pooled UI object. GetObject
 * fetches an instance for the ArtContent prefab key from ContentComponentFactory and starts it
 * with the image reference, the caption term and a back reference to this block.
 */
using FactorySystem;
using I2.Loc;
using NorveZo.UI.Content;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace NorveZo.Data.Content
{
	public class ArtContent : ContentComponent
	{
		[TermsPopup("")]
		public string Text;

		public AssetReference ImageReference;

		protected override EContentComponent ContentPrefab => EContentComponent.ArtContent;

		public override IPooledObject GetObject()
		{
			var o = ContentComponentFactory.GetObject(ContentPrefab);
			o.Begin(new ArtContentProperties
			{
				Reference = this,
				Image = ImageReference,
				Text = Text
			});

			return o;
		}

		public class ArtContentProperties : ContentProperties
		{
			public AssetReference Image;
			public string Text;
		}
	}
}
