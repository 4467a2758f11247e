/*
 * Content block that shows a download link. It pulls a pooled DownloadFileContent object from the
 * singleton factory and starts it with the text term, the URL term and the font size.
 */
using FactorySystem;
using I2.Loc;
using NorveZo.UI.Content;
using UnityEngine;

namespace NorveZo.Data.Content
{
	public class DownloadFileContent : ContentComponent
	{
		[TermsPopup("")]
		public string Text;
		[TermsPopup("")]
		public string Url;
		public float FontSize;

		protected override EContentComponent ContentPrefab => EContentComponent.DownloadFileContent;

		public override IPooledObject GetObject()
		{
			var o = SingletonFactory<EContentComponent, ContentComponentFactory>.GetObject(ContentPrefab);
			o.Begin(GetProperties());
			return o;
		}

		/// <summary>
		/// GetObject begins the pooled object with whatever this returns, so an override can hand
		/// back a derived properties object. Text and Url are copied as term keys, not resolved
		/// text.
		/// </summary>
		protected virtual DownloadFileContentProperties GetProperties()
		{
			return new DownloadFileContentProperties()
			{
				Reference = this,
				TextTerm = Text,
				UrlTerm = Url,
				FontSize = FontSize
			};
		}

		public class DownloadFileContentProperties : ContentProperties
		{
			public string TextTerm;
			public string UrlTerm;
			public float FontSize;
		}
	}
}
