/*
 * Content block backed by any pooled prefab. GetObject gets an instance of Prefab through
 * MarshallFactory and begins it with EmptyProperties, whose Reference stays null.
 */
using FactorySystem;
using UnityEngine;

namespace NorveZo.Data.Content
{
	public class CustomContent : ContentComponent
	{
		public class EmptyProperties : ContentProperties
		{
		}

		public IPooledObject Prefab;

		protected override EContentComponent ContentPrefab => EContentComponent.ArtContent;

		public override IPooledObject GetObject()
		{
			var o = MarshallFactory.GetPooledObject(Prefab);
			o.Begin(new EmptyProperties());

			return o;
		}
	}
}
