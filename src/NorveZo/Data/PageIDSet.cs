/*
 * ID registry for pages. SerializeEntry defers to each page's Serialize flag, accepting default
 * pages and rejecting hidden ones.
 */
using NorveZo.Data.Page;
using UnityEngine;

namespace NorveZo.Data
{
	[CreateAssetMenu(menuName = "NorveZo/PageIDSet", fileName = "PageIDSet")]
	public class PageIDSet : IDSet<PageIDSet, PageData>
	{
		protected override bool SerializeEntry(PageData set)
		{
			return set.Serialize;
		}
	}
}
