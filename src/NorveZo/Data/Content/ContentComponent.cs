/*
 * Base for every content block in a page layout. Each subclass names the prefab key it maps to and
 * builds a pooled object, starting it with properties derived from ContentProperties.
 */
using FactorySystem;
using I2.Loc;
using NorveZo.UI.Content;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NorveZo.Data.Content
{
	public abstract class ContentComponent
	{
		public class ContentProperties : IPooledObjectProperties
		{
			public ContentComponent Reference;
		}

		public enum EContentComponent
		{
			TextContent,
			ArtContent,
			VideoContent,
			MultiArtContent,
			TitleContent,
			QuizContent,
			EquationContent,
			DownloadFileContent
		}

		protected abstract EContentComponent ContentPrefab { get; }

		public abstract IPooledObject GetObject();
	}
}
