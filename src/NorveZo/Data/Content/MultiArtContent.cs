/*
 * Content block showing several images, each with its own caption term, plus one shared text term.
 * GetObject flattens the serialized entries into tuples and hands them to a pooled MultiArtContent
 * object.
 */
using FactorySystem;
using I2.Loc;
using NorveZo.UI.Content;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace NorveZo.Data.Content
{
	public class MultiArtContent : ContentComponent
	{
		/// <summary>
		/// Marked Serializable so Unity can store the References array in the asset; each entry
		/// pairs one addressable image with its caption term.
		/// </summary>
		[System.Serializable]
		public struct AssetRefTextTuple
		{
			public AssetReference Art;
			[TermsPopup("")]
			public string TextTerm;
		}

		public AssetRefTextTuple[] References;

		[TermsPopup("")] public string Text;

		protected override EContentComponent ContentPrefab => EContentComponent.MultiArtContent;

		public override IPooledObject GetObject()
		{
			var o = SingletonFactory<EContentComponent, ContentComponentFactory>.GetObject(ContentPrefab);

			// A fresh array is built on each call, in the same order as References: two entries
			// give Images of length 2, with entry i mapped to (Art, TextTerm). A null References
			// throws here, and an empty one gives an empty Images.
			var imagesTuple = new (AssetReference, string)[References.Length];
			for (int i = 0; i < References.Length; i++)
			{
				var reference = References[i];
				imagesTuple[i] = (reference.Art, reference.TextTerm);
			}
			
			o.Begin(new MultiArtContentProperties
			{
				Reference = this,
				Images = imagesTuple,
				Text = Text
			});

			return o;
		}

		public class MultiArtContentProperties : ContentProperties
		{
			public (AssetReference, string)[] Images;
			public string Text;
		}
	}
}
