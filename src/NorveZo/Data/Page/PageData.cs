/*
 * Base for page assets. It holds a title term, the PageEntry prefab that shows the page, an
 * ordered layout of content blocks, and an enabled flag that starts true and can be overridden.
 */
using System.Collections.Generic;
using I2.Loc;
using NorveZo.Data.Content;
using NorveZo.UI.EditMode;
using Sirenix.OdinInspector;
using Utils;

namespace NorveZo.Data.Page
{
	public abstract class PageData : SerializedScriptableObject
	{
		[TermsPopup("")] public string Title;

		public PageEntry Prefab;

		public List<ContentComponent> Layout = new List<ContentComponent>();
		
		public abstract bool Serialize { get; }

		public virtual bool IsEnabled { get; set; } = true;
	}
}
